namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Peldevio.ApplicationFramework.Common.ComPorts;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Contains logic for converting an XML file containing Xaml into one that is serializable
    /// by one version into another.
    /// </summary>
    [XmlConverterVersion("1.30.228")]
    public class XmlCom1PortModeConverter : XmlConverter
    {
        /// <summary>
        /// The list of COM1MODE_OLD XAttributes that exist. Should only be one or none.
        /// </summary>
        private IEnumerable<XAttribute> com1AttributesOld = null;

        /// <summary>
        /// Current XElement containing the Y-654-1_COM1 information defined in each NEOGCINFO file.
        /// </summary>
        private XElement neogcY6541ComPort;

        /// <summary>
        /// The helper class used to assist with converting from the PortMode string representations.
        /// </summary>
        private ComPortHelper comPortHelper = null;

        /// <inheritdoc/>
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // A new helper is created for every project so no state carries over between
            // conversions.
            this.ComPortHelper = new ComPortHelper();
            try
            {
                // A missing root or COM1 element makes the next line throw, and that failure is
                // rethrown wrapped in ApplicationException.
                this.neogcY6541ComPort = document.Root.Element("COM1");
                // This is a lazy query over the live attributes, so both finders below see the
                // attributes as they stand when each one runs.
                this.com1AttributesOld = neogcY6541ComPort.Attributes();
                // Order matters: when both old attributes exist, each adds its own
                // ComPortDataBindingTool, so the element ends up with two bindings, the
                // COM1MODE_OLD one first.
                this.FindOldCom1PortMode();
                this.FindOldRs232PortAssemblyName();
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Conversion failed. Target file: ", ex);
            }

            // Reports a change even when neither old attribute was present.
            return true;
        }
        #region private Support Methods

        private ComPortHelper ComPortHelper
        {
            get { return this.comPortHelper; }
            set { this.comPortHelper = value; }
        }

        /// <summary>
        /// Finds any old Y-654-1_COM1 PortMode definitions and replaces them with the new definitions and properties.
        /// </summary>
        private void FindOldCom1PortMode()
        {
            // Only one or none will exist in NEOGC files, so use FirstOrDefault
            XAttribute com1PortModeOld = this.com1AttributesOld.Where(a => a.Name == "COM1MODE_OLD").FirstOrDefault();

            if (com1PortModeOld == null)
            {
                return;
            }
            // The value is converted before the attribute is removed, so a value the helper
            // rejects throws with the attribute still in place.
            var com1PortModeOldValue = this.ComPortHelper.ConvertPortModeStringToPortModeEnum(com1PortModeOld.Value);

            // remove the old attribute from the Y-654-1_Com1 port
            // Add the new modified attributes with the correct PortMode 
            com1PortModeOld.Remove();
            this.AddOldPortModeDataBinding(com1PortModeOldValue);
        }

        /// <summary>
        /// Finds any old RS-232 PortMode definitions and replaces them with the new definitions and properties.
        /// </summary>
        private void FindOldRs232PortAssemblyName()
        {
            // Only one or none will exist in NEOGC files, so use FirstOrDefault
            XAttribute com1PortModeOld = this.com1AttributesOld.Where(a => a.Name == "RS232").FirstOrDefault();
            if (com1PortModeOld == null)
            {
                return;
            }

            // Add the new modified attributes with the correct PortMode 
            // remove the old attribute from the Y-654-1_Com1 port
            this.AddOldPortModeDataBinding(com1PortModeOld.Value == "RS485" ? PortMode.Rs485Full : PortMode.Rs232);
            // Removal comes after the binding is added here, so the attribute is still present if
            // building the binding throws.
            com1PortModeOld.Remove();
        }

        /// <summary>
        /// Adds a ComPortDataBindingTool node that represents the PortMode at the end of the current
        /// list of nodes belonging to the converted NEOGCINFO document.
        /// </summary>
        /// <param name="comPortModeValue">The PortMode value to translate and set.</param>
        private void AddOldPortModeDataBinding(PortMode comPortModeValue)
        {
            // The USB port takes the converted mode and the STP port is always set to Ethernet,
            // giving exactly two DataBindingTool entries.
            IDictionary<ComPort, PortMode> ports = new Dictionary<ComPort, PortMode>()
                {
                    { ComPort.UsbPort, comPortModeValue },
                    { ComPort.STPPort, PortMode.Ethernet }
                };

            XElement portsElement = new XElement("Attribute");
            // The wrapper is attached before it is filled, so the entries appended to portsElement
            // afterwards already sit in the document.
            this.neogcY6541ComPort.Add(new XElement("ComPortDataBindingTool", portsElement));
            var portsType = ports.GetType();
            // The dictionary's assembly-qualified type name goes in a "System"-namespaced
            // attribute so the reader can recreate the same generic type.
            XAttribute portsTypeAttribute = new XAttribute(XName.Get("AssemblyQualifiedName", "System"), portsType.AssemblyQualifiedName);
            portsElement.Add(portsTypeAttribute);

            foreach (var comPort in ports.Keys)
            {
                XElement dataBindingToolElement = new XElement("DataBindingTool");
                portsElement.Add(dataBindingToolElement);

                XElement finalElement = new XElement("Attribute");
                XAttribute comPortTypeAttribute = new XAttribute(XName.Get("AssemblyQualifiedName", "System"), comPort.GetType().AssemblyQualifiedName);
                // Enum values are written by their names, as in Name="UsbPort", not by their
                // numbers.
                XAttribute nameAttribute = new XAttribute("Name", comPort);
                finalElement.Add(comPortTypeAttribute);
                finalElement.Add(nameAttribute);
                XElement keyElement = new XElement("Key", finalElement);
                dataBindingToolElement.Add(keyElement);

                PortMode portMode = ports[comPort];
                XElement finalElement2 = new XElement("Attribute");
                XAttribute portModeTypeAttribute = new XAttribute(XName.Get("AssemblyQualifiedName", "System"), portMode.GetType().AssemblyQualifiedName);
                XAttribute nameAttribute2 = new XAttribute("Name", portMode);
                finalElement2.Add(portModeTypeAttribute);
                finalElement2.Add(nameAttribute2);
                XElement dataBindingElement = new XElement("DataBinding", finalElement2);
                dataBindingToolElement.Add(dataBindingElement);
            }
        }
        #endregion
    }
}
