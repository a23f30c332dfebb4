/*
 * Base for wizard page view models, holding the bootstrapper engine for subclasses and a bindable
 * list of wizard commands.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace ValleNia.Wizard
{
    public abstract class WizardViewModel : NotifyPropertyChangedBase
    {
        private readonly BootstrapperApplication m_BootstrapperApp;

        protected WizardViewModel(BootstrapperApplication bootstrapperApplication, IEnumerable<WizardCommandViewModel> commands = null)
        {
            m_BootstrapperApp = bootstrapperApplication;
            // The supplied commands are copied into a new collection, so later changes to the
            // source sequence are not seen.
            WizardCommands = commands != null ? new ObservableCollection<WizardCommandViewModel>(commands) : new ObservableCollection<WizardCommandViewModel>();
        }

        protected WizardViewModel()
        {
            // Pages built this way have a null BootstrapperApp.
            WizardCommands = new ObservableCollection<WizardCommandViewModel>();
        }

        public ObservableCollection<WizardCommandViewModel> WizardCommands { get; private set; }

        protected BootstrapperApplication BootstrapperApp
        {
            get
            {
                return m_BootstrapperApp;
            }
        }
    }
}
