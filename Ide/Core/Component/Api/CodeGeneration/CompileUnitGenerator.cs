using System.CodeDom;
using System.Linq;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Core.Component.Api.CodeGeneration
{
    /// <summary>
    /// Builds the compile unit of a designed object: a namespace of the given name holding the
    /// given type declaration.
    /// </summary>
    public sealed class CompileUnitGenerator : ICompileUnitGenerator
    {
        public CompileUnitGenerator(string namespaceName, CodeTypeDeclaration codeTypeDeclaration, object codeObject)
        {
            CodeTypeDeclaration = codeTypeDeclaration;
            CodeObject = codeObject;
            Namespace = new CodeNamespace(namespaceName);
            Namespace.Types.Add(codeTypeDeclaration);
            CodeCompileUnit = new CodeCompileUnit();
            CodeCompileUnit.Namespaces.Add(Namespace);
        }

        public CodeCompileUnit CodeCompileUnit { get; }

        public CodeNamespace Namespace { get; }

        public CodeTypeDeclaration CodeTypeDeclaration { get; }

        public object CodeObject { get; }

        public void AddImports(params string[] namespaces)
        {
            foreach (string name in namespaces)
            {
                if (!Namespace.Imports.Cast<CodeNamespaceImport>().Any(import => import.Namespace == name))
                {
                    Namespace.Imports.Add(new CodeNamespaceImport(name));
                }
            }
        }

        public ICodeGenerationHelper CreateCodeGenerationHelper()
        {
            return new CodeGenerationHelper(CodeTypeDeclaration, CodeObject);
        }
    }
}
