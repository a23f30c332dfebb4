/*
 * A dialog where the user picks an action from m_ActionList; confirming it with OK builds an
 * IAction through the action service and gives it the dialog's EventName. The caller reads the
 * result from Action once the dialog has closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Dialogs;
using Peldevio.ApplicationFramework.Controls.Action;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Action.PropertyPages
{
    /// <summary>
    /// Interaction logic for NewActionDialog.xaml
    /// </summary>
    public partial class NewActionDialog : DialogWindow
    {
        /// <summary>
        /// AddOwner shares ActionComboBox's EventName property and its metadata, so the same
        /// property identifier works on both types.
        /// </summary>
        public static readonly DependencyProperty EventNameProperty = ActionComboBox.EventNameProperty.AddOwner(typeof(NewActionDialog));


        public NewActionDialog()
        {
            InitializeComponent();
        }

        /// <see cref="NewActionDialog.EventNameProperty"/>
        public String EventName
        {
            get => ( String )GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        IActionService m_ActionService;

        /// <summary>
        /// The service is looked up from the service container on first use, and that instance is
        /// kept for later calls.
        /// </summary>
        private IActionService ActionService
        {
            get
            {
                if( m_ActionService == null )
                {
                    m_ActionService = ServiceContainerCF.GetService<IActionService>();
                }
                return m_ActionService;
            }
        }

        public IAction Action { get; private set; }

        protected override void OnOK()
        {
            // When nothing is selected, Action stays null, yet base.OnOK still runs, so callers
            // must check Action for null.
            if( m_ActionList.ActionInfo != null)
            {
                Action = ActionService.CreateAction(m_ActionList.ActionInfo.ActionName);
                Action.ActionMethodInfo.EventName = EventName;
            }

            base.OnOK();
        }
    }
}
