using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// OverrideInstanceDescriptorAttribute instance overrides InstanceDescriptor
    /// during XmlSerialization at domain assembly.
    /// </summary>
    public class OverrideInstanceDescriptorOnXmlSerialization : Attribute
    {
        /// <summary>
        /// Constructor of OverrideInstanceDescriptorAttribute class
        /// </summary>
        public OverrideInstanceDescriptorOnXmlSerialization()
            : base()
        {

        }
    }
}
