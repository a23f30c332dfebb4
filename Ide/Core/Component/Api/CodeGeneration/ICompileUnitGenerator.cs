using System.CodeDom;
using Peldevio.ApplicationFramework.Interfaces;

namespace Core.Component.Api.CodeGeneration
{
    /// <summary>
    /// The compile unit generated for a designed object: one namespace holding the object's type
    /// declaration. Code providers add imports, types and members to it.
    /// </summary>
    public interface ICompileUnitGenerator
    {
        CodeCompileUnit CodeCompileUnit { get; }

        CodeNamespace Namespace { get; }

        CodeTypeDeclaration CodeTypeDeclaration { get; }

        /// <summary>The designed object the code is generated for.</summary>
        object CodeObject { get; }

        /// <summary>Adds each namespace to the generated namespace's imports, once.</summary>
        void AddImports(params string[] namespaces);

        ICodeGenerationHelper CreateCodeGenerationHelper();
    }
}
