/*
 * Exposes the shared main-window model's license-agreement flag to the EULA confirmation control,
 * and offers a command that opens the license text. Reads and writes of IsLicenseTermsAgreed pass
 * straight through to that model. A property observer on the model re-raises the flag's change
 * here, so bindings refresh even when other code changes it.
 */
namespace ValleNia.Wizard
{
    using System.Windows.Input;

    public class EulaConfirmViewModel : NotifyPropertyChangedBase
    {
        private readonly RelayCommand m_ShowLicenseCommand;

        /// <summary>
        /// This component needs a model instance in order to handle the IsLicenseTermsAgreed property.
        /// </summary>
        private readonly MainWindowBaseViewModel m_Model;

        public EulaConfirmViewModel(MainWindowBaseViewModel model)
        {
            this.m_Model = model;

            m_ShowLicenseCommand = new RelayCommand(_ => OnShowLicenseCommand(), _ => CanShowLicense);

            // Kept in a property so this view model holds a reference to the observer it
            // registered.
            this.PropertyObserver = new PropertyObserver<MainWindowBaseViewModel>(model)
                .RegisterHandler(n => n.IsLicenseTermsAgreed, this.OnLicenseTermsAgreedChangedHandler);
        }

        private PropertyObserver<MainWindowBaseViewModel> PropertyObserver { get; set; }

        private void OnLicenseTermsAgreedChangedHandler(MainWindowBaseViewModel mainWindowBaseViewModel)
        {
            this.OnPropertyChanged("IsLicenseTermsAgreed");
        }

        private static void OnShowLicenseCommand()
        {
            ValleNiaApplication.ShowEulaWindowAction();
        }

        private static bool CanShowLicense
        {
            get
            {
                // A null action disables the show-license command, so OnShowLicenseCommand is not
                // reached while there is nothing to invoke.
                return (ValleNiaApplication.ShowEulaWindowAction != null);
            }
        }

        public ICommand ShowLicenseCommand
        {
            get
            {
                return this.m_ShowLicenseCommand;
            }

        }

        public bool IsLicenseTermsAgreed
        {
            // With no model, the getter reports true and the setter does nothing, so the terms
            // count as agreed.
            get { return this.m_Model == null || this.m_Model.IsLicenseTermsAgreed; }
            set { if (this.m_Model != null) this.m_Model.IsLicenseTermsAgreed = value; }
        }
    }
}
