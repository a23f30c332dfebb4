/*
 * Holds the state of one numbered COM port item: whether it is activated and which serial type
 * text is selected. Each setter raises a property-change notification, even when the value has not
 * changed. The port number is fixed when the item is created, and the type starts as the text for
 * SerialPortType.None.
 */
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Common.Data;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal sealed class DynamicComPortViewModel : NotifyPropertyChanged
    {
        private bool isActivated;
        private string selectedSerialType;
        private readonly int portNumber;
        
        public DynamicComPortViewModel(int portNumber)
        {
            this.portNumber = portNumber;
            selectedSerialType = SerialPortType.None.ToText();
        }

        public int PortNumber => portNumber;

        /// <summary>
        /// Inserts the port number into a localized resource pattern, so the result depends on the
        /// current resource culture.
        /// </summary>
        public string Header => string.Format(Resources.Texts.TextsIde.ComPortItemHeader, PortNumber);

        public bool IsActivated
        {
            get => isActivated;
            set
            {
                isActivated = value; 
                FirePropertyChanged(nameof(IsActivated));
            }
        }

        public string SelectedType
        {
            get => selectedSerialType;
            set
            {
                selectedSerialType = value;
                FirePropertyChanged(nameof(SelectedType));
            }
        }
    }
}
