using System.Windows.Input;
using Transfer.Communication;
using TransferGUI.Utilities.Enums;

namespace TransferGUI.ViewModels.Controls
{
    /// <summary>
    /// View model of one row of the connected devices list: the device, whether it is selected, and
    /// the command that selects or deselects it. A device that does not match the project's target
    /// cannot be selected.
    /// </summary>
    internal class ConnectedDevice : ObservableBase
    {
        private bool m_IsSelected;

        public ConnectedDevice(DeviceEntry device)
        {
            Device = device;
        }

        public DeviceEntry Device { get; }

        public ITerminalInfo TerminalInfo => Device.TerminalInfo;

        /// <summary>Why the device does not match the project's target; empty for a match.</summary>
        public string TargetMatchText => Device.TargetMatch.GetDisplayText();

        public bool IsEnabled => Device.TargetMatch == TargetComparisonResult.Match;

        public bool IsSelected
        {
            get => m_IsSelected;
            set
            {
                if (m_IsSelected == value)
                    return;

                m_IsSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public ICommand OnSelectionChanged { get; set; }
    }
}
