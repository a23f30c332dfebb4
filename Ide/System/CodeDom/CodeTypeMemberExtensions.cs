/*
 * Reads and writes the declared type of a CodeDOM member so that callers can treat fields and
 * properties alike; both methods switch on the member's runtime class.
 */
namespace System.CodeDom
{
    public static class CodeTypeMemberExtensions
    {
        public static void SetCodeTypeReference(this CodeTypeMember codeTypeMember, CodeTypeReference type)
        {
            // Only CodeMemberField and CodeMemberProperty are handled. A CodeMemberMethod, or a
            // null member (which matches no type pattern), falls to default and throws
            // NotSupportedException.
            switch (codeTypeMember)
            {
                case CodeMemberField codeMemberField:
                    codeMemberField.Type = type;
                    break;

                case CodeMemberProperty codeMemberProperty:
                    codeMemberProperty.Type = type;
                    break;

                default:
                    throw new NotSupportedException("Other members than CodeMemberField or CodeMemberProperties cannot be supported currently.");
            }
        }

        public static CodeTypeReference GetCodeTypeReference(this CodeTypeMember codeTypeMember)
        {
            switch (codeTypeMember)
            {
                case CodeMemberField codeMemberField:
                    return codeMemberField.Type;

                case CodeMemberProperty codeMemberProperty:
                    return codeMemberProperty.Type;

                default:
                    throw new NotSupportedException("Other members than CodeMemberField or CodeMemberProperties cannot be supported currently.");
            }
        }
    }
}
