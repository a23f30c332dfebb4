/*
 * Holds the state for a dialog that pairs each given device with a boolean flag, a collection of
 * devices confirmed to continue, and a Confirm command. The constructor marks every device false.
 * The confirmed collection and the command start null and get values only through their setters.
 * Each setter raises change notification only when the new value differs from the old one.
 */
namespace TransferGUI.ViewModels.Dialogs
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    internal class SchemaValidationDialog : DialogViewModel
    {
        public SchemaValidationDialog(ICollection<TransferPanelState> devices)
        {
            // ToDictionary throws if the same device appears twice, using TransferPanelState's
            // equality.
            DevicesWithSchemaDifference = devices.ToDictionary(d => d, d => false);
        }

        private IDictionary<TransferPanelState, bool> _devicesWithSchemaDifference;

        public IDictionary<TransferPanelState, bool> DevicesWithSchemaDifference
        {
            get { return _devicesWithSchemaDifference; }
            set
            {
                // For a dictionary instance this is reference equality, so editing entries in
                // place raises no notification.
                if (Equals(_devicesWithSchemaDifference, value))
                {
                    return;
                }

                _devicesWithSchemaDifference = value;
                RaisePropertyChanged(nameof(DevicesWithSchemaDifference));
            }
        }

        private ICollection<TransferPanelState> m_TargetsConfirmedToContinue;

        public ICollection<TransferPanelState> TargetsConfirmedToContinue
        {
            get { return m_TargetsConfirmedToContinue; }
            set
            {
                // Assigning the same collection instance again raises no notification.
                if (Equals(m_TargetsConfirmedToContinue, value))
                {
                    return;
                }

                m_TargetsConfirmedToContinue = value;
                RaisePropertyChanged(nameof(TargetsConfirmedToContinue));
            }
        }

        private ICommand _confirm;

        public ICommand Confirm
        {
            get { return _confirm; }
            set
            {
                if (Equals(_confirm, value))
                {
                    return;
                }

                _confirm = value;
                RaisePropertyChanged(nameof(Confirm));
            }
        }
    }
}
