using System;
using Core.Component.Api.CodeGeneration;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Interface that defines CodeGeneration method.
    /// </summary>
    public interface ICodeGeneration
    {
        /// <summary>
        /// Interface for adding specific code to the code generation CodeDom tree.
        /// </summary>
        /// <param name="compileUnitGenerator">The compile unit being generated: its namespace, type declaration and designed object.</param>
        /// <param name="serviceProvider">IServiceprovider that provides code generation services.</param>
        void AddCode(ICompileUnitGenerator compileUnitGenerator, IServiceProvider serviceProvider);
    }
}
