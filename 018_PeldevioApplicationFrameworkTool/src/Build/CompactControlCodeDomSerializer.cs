using System;
using System.ComponentModel.Design.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// The control serializer <see cref="CompactCodeDomSerializationProvider"/> hands out in place of the
    /// framework's ControlCodeDomSerializer. It serializes through the framework's serializer, which emits a control
    /// as a local variable where the GenerateMember extender property of
    /// <see cref="CodeModifiersExtenderProvider"/> is false.
    /// </summary>
    public sealed class CompactControlCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// The shared instance.
        /// </summary>
        public static readonly CompactControlCodeDomSerializer abzc = new CompactControlCodeDomSerializer();

        private readonly CodeDomSerializer m_Serializer;

        private CompactControlCodeDomSerializer()
        {
            Type serializerType = typeof(CodeDomSerializer).Assembly.GetType("System.Windows.Forms.Design.ControlCodeDomSerializer", true);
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
