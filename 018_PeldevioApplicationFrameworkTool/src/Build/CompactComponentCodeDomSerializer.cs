using System;
using System.ComponentModel.Design.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// The component serializer <see cref="CompactCodeDomSerializationProvider"/> hands out in place of the
    /// framework's ComponentCodeDomSerializer. It serializes through the framework's serializer, which emits a
    /// component as a local variable where the GenerateMember extender property of
    /// <see cref="CodeModifiersExtenderProvider"/> is false.
    /// </summary>
    public sealed class CompactComponentCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// The shared instance.
        /// </summary>
        public static readonly CompactComponentCodeDomSerializer abyr = new CompactComponentCodeDomSerializer();

        private readonly CodeDomSerializer m_Serializer;

        private CompactComponentCodeDomSerializer()
        {
            Type serializerType = typeof(CodeDomSerializer).Assembly.GetType("System.ComponentModel.Design.Serialization.ComponentCodeDomSerializer", true);
            m_Serializer = (CodeDomSerializer)Activator.CreateInstance(serializerType, true);
        }

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            return m_Serializer.Serialize(manager, value);
        }

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            return m_Serializer.Deserialize(manager, codeObject);
        }
    }
}
