using System;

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
        /// <param name="codeGenerationHelper">Helper interface with several helper methods for adding different code elements.</param>
        /// <param name="serviceProvider">IServiceprovider that provides code generation services.</param>
        void AddCode(ICodeGenerationHelper codeGenerationHelper, IServiceProvider serviceProvider);
    }
}
