/*
 * A serial-port system requirement for one numbered port, whose string value holds the text of a
 * chosen SerialPortType. The enum is converted to and from text, and the list of allowed texts
 * goes to the base class. Two requirements count as the same setting when they target the same
 * port.
 */
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal partial class SerialPortSystemRequirement : EnumSystemRequirement
    {
        private readonly int _serialPortNumber;

        /// <summary>
        /// The base class gets the text of every SerialPortType value as the allowed selections, so
        /// Value should be one of these texts.
        /// </summary>
        public SerialPortSystemRequirement(int serialPortNumber)
            : base(SystemSetting.SerialPort, GetTextForSelections())
        {
            _serialPortNumber = serialPortNumber;
        }

        public int SerialPortNumber
        {
            get { return _serialPortNumber; }
        }

        public SerialPortType SerialPortTypeValue
        {
            get
            {
                // Parses the stored text back into the enum, so a getter call always reflects the
                // current Value.
                return SerialPortTypeExtensions.FromText(Value);
            }
            set
            {
                Value = value.ToText();
            }
        }

        /// <summary>
        /// Compares only the port number, not the selected type. Two requirements for the same port
        /// are one setting even if their modes differ.
        /// </summary>
        public override bool IsIdenticalSetting(SystemRequirement other)
        {
            var otherItem = other as SerialPortSystemRequirement;
            if (otherItem == null)
            {
                return false;
            }
            return otherItem.SerialPortNumber == SerialPortNumber;
        }

        public override string RequirementText
        {
            get
            {
                // With no type selected, the text names no mode. Otherwise the raw Value text is
                // put into the mode format.
                if (SerialPortTypeValue == SerialPortType.None)
                {
                    return string.Format(Resources.Texts.TextsIde.SystemRequirement_SerialPort_Text);
                }
                return string.Format(
                        Resources.Texts.TextsIde.SystemRequirement_SerialPort_Mode_Text,
                        Value);
            }
        }

        /// <summary>
        /// Builds the selection texts once per construction by turning each enum value into its
        /// text.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<string> GetTextForSelections()
        {
            System.Collections.Generic.IEnumerable<SerialPortType> serialPortTypeValues
                = ((SerialPortType[])System.Enum.GetValues(typeof(SerialPortType))).Cast<SerialPortType>();

            return serialPortTypeValues.Select(x => x.ToText()).ToArray();
        }
    }
}
