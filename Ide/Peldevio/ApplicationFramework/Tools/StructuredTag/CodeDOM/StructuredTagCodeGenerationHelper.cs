/*
 * Retargets generated CodeDOM code from one generic structured tag type to per-member type names
 * supplied by a resolver. ModiftyCodeGenerationForStructuredTag first rewrites object creations
 * assigned to fields inside the given constructors. It then runs
 * ApplyCodeTypeReferenceToMemberStructureTag once for fields and once for properties. Code is
 * touched only where a type reference's BaseType equals the full name of the passed type, and each
 * new name comes from typeNameResolver.GetFieldCodeTypeName keyed by the field or member name.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.CodeDOM
{
    internal static class StructuredTagCodeGenerationHelper
    {
        /// <summary>
        /// Modifies the field variable types in a CodeTypeDeclaration based on the StructuredTag's mappings.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantDelegateCreation")]
        public static void ModiftyCodeGenerationForStructuredTag(CodeTypeDeclaration codeTypeDeclaration, Type type, ITypeNameResolver typeNameResolver, IEnumerable<CodeMemberMethod> constructors, IEnumerable<ITag> tags)
        {
            var structuredTagType = type;
            // The tags are materialized once, so every resolver call inside the query below reads
            // the same array instead of enumerating the source again.
            var constructorArray = tags.ToArray();
            foreach (var constructor in constructors)
            {
                // Only statements of the form field = new X(...) qualify: if either cast gives
                // null, the statement is dropped, and X must equal the structured tag type's full
                // name.
                foreach (var tempMethod in
                    from statement in constructor.Statements.OfType<CodeAssignStatement>()
												select new { leftSideCode = statement.Left as CodeFieldReferenceExpression, rightSideCode = statement.Right as CodeObjectCreateExpression } 
                    into statementPair 
					where statementPair.leftSideCode != null 
					&& statementPair.rightSideCode != null 
					where statementPair.rightSideCode.CreateType.BaseType == structuredTagType.FullName 
					select new { statementPair.leftSideCode, statementPair.rightSideCode, leftSideTypeName = typeNameResolver.GetFieldCodeTypeName(constructorArray, statementPair.leftSideCode.FieldName) })
                {
                    // Only the created type is replaced here; the field's own declared type is
                    // changed by the member pass that follows.
                    tempMethod.rightSideCode.CreateType = CreateCodeTypeReference(tempMethod.leftSideTypeName);
                }
            }
			ApplyCodeTypeReferenceToMemberStructureTag<CodeMemberField>(structuredTagType, typeNameResolver, codeTypeDeclaration.Members, constructorArray);
			ApplyCodeTypeReferenceToMemberStructureTag<CodeMemberProperty>(structuredTagType, typeNameResolver, codeTypeDeclaration.Members, constructorArray);
		}

	    private static void ApplyCodeTypeReferenceToMemberStructureTag<T>(Type structuredTagType, ITypeNameResolver typeNameResolver, CodeTypeMemberCollection codeTypeDeclarationMembers, IEnumerable<ITag> tags) where T : CodeTypeMember
	    {
		    var members = (from typedMember in codeTypeDeclarationMembers.OfType<T>()
					    where typedMember.GetCodeTypeReference().BaseType == structuredTagType.FullName
					    select typedMember).ToArray();
		    tags = tags.ToArray();
		    for (var i = 0; i < members.Length; i++)
		    {
			    var member = members[i];
			    var codeTypeName = typeNameResolver.GetFieldCodeTypeName(tags, member.Name);

			    member.SetCodeTypeReference(CreateCodeTypeReference(codeTypeName));
		    }
		}

	    private static CodeTypeReference CreateCodeTypeReference(string codeTypeName)
        {
            return new CodeTypeReference(codeTypeName);
        }
    }
}
