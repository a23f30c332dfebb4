using System;
using System.ComponentModel.Design.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// A serializer <see cref="CompactCodeDomSerializationProvider"/> hands out in place of one of the framework's
    /// own: it serializes through that framework serializer, which emits a component or control as a local
    /// variable where the GenerateMember extender property of <see cref="CodeModifiersExtenderProvider"/> is false.
    /// </summary>
    public abstract class CompactFrameworkCodeDomSerializer : CodeDomSerializer
    {
        private readonly CodeDomSerializer m_Serializer;

        protected CompactFrameworkCodeDomSerializer(string frameworkSerializerTypeName)
        {
            Type serializerType = typeof(CodeDomSerializer).Assembly.GetType(frameworkSerializerTypeName, true);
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
