/*
 * Builds the CodeDOM declaration of a public class named <screen>Indexer that derives from
 * ScreenIndexer<screen>. It adds a get-only IScreenAdapter property for each valid index value, a
 * public parameterless method that forwards to the base method of the same name, and an
 * EditorBrowsable(Never) attribute. For example, screen "Main" with values {"A","B"} yields class
 * MainIndexer : ScreenIndexer<Main> with properties A and B, where A's getter returns this["A"].
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Reflection;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Runtime.Screen;

namespace Peldevio.ApplicationFramework.Tools.Build.Screen.Alias
{
    internal sealed partial class ScreenInstanceIndexerCodeGenerator
    {
        private const string GENERATED_PREFIX = "Generated";

        /// <summary>
        /// Each index value is used directly as a property name, so the values must be distinct,
        /// valid identifiers for the generated code to compile.
        /// </summary>
        public CodeTypeDeclaration Generate(string screenClassName, string[] validIndexValues)
        {
            string indexerClassName = GetIndexerClassName(screenClassName);
            string setMethodName = GetSetCodeDomMethodName(screenClassName);
            CodeTypeDeclaration indexerClassDeclaration = CreateIndexerClassDeclaration(indexerClassName);

            GenreateProperties(validIndexValues, setMethodName, indexerClassDeclaration);

            GenerateSetCodeDomMethod(indexerClassDeclaration);

            GenerateBaseType(screenClassName, indexerClassDeclaration);

            HideMe(indexerClassDeclaration);

            return indexerClassDeclaration;
        }

        private static string GetSetCodeDomMethodName(string screenClassName)
        {
            return "__" + GENERATED_PREFIX + screenClassName;
        }

        /// <summary>
        /// Other code can derive the indexer class name from the screen class name with this
        /// method.
        /// </summary>
        internal static string GetIndexerClassName(string screenClassName)
        {
            return screenClassName + "Indexer";
        }

        private static CodeTypeDeclaration CreateIndexerClassDeclaration(string commandClassName)
        {
            return new CodeTypeDeclaration(commandClassName) {
                    IsClass = true,
                    TypeAttributes = TypeAttributes.Public
            };
        }

        private static void GenreateProperties(string[] validIndexValues, string codeDomMethodName, CodeTypeDeclaration indexerClassDeclaration)
        {
            foreach (string screenName in validIndexValues)
            {
                CodeMemberProperty property = new CodeMemberProperty {
                        Name = screenName,
                        HasSet = false,
                        Type = new CodeTypeReference(typeof(IScreenAdapter))
                };

                CodeThisReferenceExpression refExpr = new CodeThisReferenceExpression();
                // CodeArrayIndexerExpression on this emits an indexer access keyed by the string,
                // such as this["A"].
                CodeMethodReturnStatement returnStmt = new CodeMethodReturnStatement(new CodeArrayIndexerExpression(refExpr,
                                                                                                                    new CodePrimitiveExpression(screenName)));

                property.GetStatements.Add(returnStmt);
                property.Attributes = MemberAttributes.Public;
                indexerClassDeclaration.Members.Add(property);
            }
        }

        private static void GenerateSetCodeDomMethod(CodeTypeDeclaration classDeclaration)
        {
            const string methodName = "__n4e9d9aa9aefd291ffe614fc9";

            CodeMemberMethod method = new CodeMemberMethod();

            method.Attributes = MemberAttributes.Public;
            method.Name       = methodName;

            // The generated body calls base.<same name>() with no arguments, so the base type must
            // declare that method for the output to compile.
            method.Statements.Add(new CodeMethodInvokeExpression(new CodeBaseReferenceExpression(), methodName));

            classDeclaration.Members.Add(method);
        }

        private static void GenerateBaseType(string screenClassName, CodeTypeDeclaration indexerClassDeclaration)
        {
            // The two-argument CodeTypeReference constructor builds a generic reference from the
            // full name of ScreenIndexer with the screen class as its single type argument.
            indexerClassDeclaration.BaseTypes.Add(new CodeTypeReference(typeof(ScreenIndexer).FullName,
                                                                        new CodeTypeReference(screenClassName)));
        }

        /// <summary>
        /// Returns true, so the branch in HideMe always runs.
        /// </summary>
        private static bool bCompiled
        {
            get { return true; }
        }

        private static void HideMe(CodeTypeDeclaration classDeclaration)
        {
            if (bCompiled)
            {
                // The attribute argument is emitted as EditorBrowsableState.Never, which keeps the
                // generated class out of editor completion lists.
                CodeFieldReferenceExpression fldRef =
                    new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(EditorBrowsableState)),
                                                     EditorBrowsableState.Never.ToString());

                classDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(EditorBrowsableAttribute)),
                                                                                    new CodeAttributeArgument(fldRef)));
            }
        }
    }
}
