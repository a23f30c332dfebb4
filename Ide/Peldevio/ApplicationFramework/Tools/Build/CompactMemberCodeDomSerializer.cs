using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// Wraps the member serializer <see cref="CompactCodeDomSerializationProvider"/> is offered, so a member
    /// serializer is wrapped once only.
    /// </summary>
    public sealed class CompactMemberCodeDomSerializer : MemberCodeDomSerializer
    {
        private readonly MemberCodeDomSerializer m_Serializer;

        public CompactMemberCodeDomSerializer(MemberCodeDomSerializer serializer)
        {
            m_Serializer = serializer;
        }

        public override void Serialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor, CodeStatementCollection statements)
        {
            m_Serializer.Serialize(manager, value, descriptor, statements);
        }

        public override bool ShouldSerialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor)
        {
            return m_Serializer.ShouldSerialize(manager, value, descriptor);
        }
    }
}
