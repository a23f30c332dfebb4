/*
 * Rewrites CodeDOM type references that name a structured tag type, replacing them with a
 * per-member type name from the resolver. AddCallBackFields first walks each method's statements
 * and retypes object creations assigned to fields. It then hands the declaration's fields and then
 * its properties to CreateAndSetedTypeReference. In both passes the member or field name is the
 * lookup key. The tags are read into one array and shared by every lookup.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.CodeDOM
{
    internal static class StructuedTagCodeGenerationHelper
    {
        public static void AddCallBackFields(CodeTypeDeclaration declaration, Type structuredTagType, ITypeNameResolver typeNameResolver, IEnumerable<CodeMemberMethod> methods, IEnumerable<ITag> tags)
        {
            // The tags are enumerated once, so every resolver call sees the same array.
            var structuedTagTags = tags.ToArray();
            foreach (var method in methods)
            {
                // Only `field = new X(...)` assignments pass; an assignment to a local, or from
                // anything other than an object creation, gives a null on one side and is dropped.
                var objectCreateExpressions = method.Statements.OfType<CodeAssignStatement>().Select(assignmentStatement => new {CodeFieldRef = assignmentStatement.Left as CodeFieldReferenceExpression, CodeInitializeObject = assignmentStatement.Right as CodeObjectCreateExpression}).
                                                                            Where(codeInitObj => codeInitObj.CodeFieldRef != null && codeInitObj.CodeInitializeObject != null);

                // The match is an exact string compare of the created type's BaseType against the
                // tag type's FullName, so only creations of exactly that type are rewritten.
                foreach (var codeInitObj in objectCreateExpressions.Where(codeInitObj => codeInitObj.CodeInitializeObject.CreateType.BaseType == structuredTagType.FullName))
                {
                    // The assigned field's name picks the type name, so two fields of the same tag
                    // type can be given different parameterized types.
                    string fieldStructuredTagTypeName = typeNameResolver.GetFieldCodeTypeName(structuedTagTags, codeInitObj.CodeFieldRef.FieldName);

                    // Here we should not use .FullName because we need the type parameterized
                    codeInitObj.CodeInitializeObject.CreateType = CreateCodeTypeReference(fieldStructuredTagTypeName);
                }
            }

            // Fields are rewritten before properties, and both use the same resolver and tag array
            // as the method pass.
            CreateAndSetedTypeReference<CodeMemberField>(structuredTagType, typeNameResolver, declaration.Members, structuedTagTags);
            CreateAndSetedTypeReference<CodeMemberProperty>(structuredTagType, typeNameResolver, declaration.Members, structuedTagTags);
        }

        private static void CreateAndSetedTypeReference<T>(Type structuredTagType, ITypeNameResolver typeNameResolver, CodeTypeMemberCollection members, IEnumerable<ITag> tags) where T : CodeTypeMember
        {
            // Matching members are collected into an array before any type reference is replaced.
            var structuredTagsReturnTypeMembers = members.OfType<T>().Where(member => member.GetCodeTypeReference().BaseType == structuredTagType.FullName).ToArray();
            var tagsArray = tags.ToArray();

            for (int i = 0; i < structuredTagsReturnTypeMembers.Length; ++i)
            {
                var fieldCodeMember = structuredTagsReturnTypeMembers[i];
                // The member's own name is the lookup key, matching the field names used for the
                // constructor assignments above.
                var structuredTagTypeName = typeNameResolver.GetFieldCodeTypeName(tagsArray, fieldCodeMember.Name);
                fieldCodeMember.SetCodeTypeReference(CreateCodeTypeReference(structuredTagTypeName));
            }
        }

        private static CodeTypeReference CreateCodeTypeReference(string structuredTagTypeName)
        {
            return new CodeTypeReference(structuredTagTypeName);
        }
    }
}
