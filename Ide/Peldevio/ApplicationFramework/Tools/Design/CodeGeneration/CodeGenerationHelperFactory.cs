/*
 * Turns a compile unit generator into a CodeGenerationHelper; every method here funnels into
 * Create, so all of them read the same two members of the generator.
 */
using Core.Component.Api.CodeGeneration;
using Core.CodeGenerationUtilities;

namespace Peldevio.ApplicationFramework.Tools.Design.CodeGeneration
{
    internal static class CodeGenerationHelperFactory
    {
        /// <summary>
        /// Builds a helper over the generator's type declaration and code object.
        /// </summary>
        public static CodeGenerationHelper Create(ICompileUnitGenerator generator) => new CodeGenerationHelper(generator.CodeTypeDeclaration, generator.CodeObject);

        /// <summary>
        /// Each of these names delegates straight to Create, and each call builds a new helper.
        /// </summary>
        public static CodeGenerationHelper CreateHelper(ICompileUnitGenerator generator) => Create(generator);

        public static CodeGenerationHelper CreateCodeGenerationHelper(ICompileUnitGenerator generator) => Create(generator);

        public static CodeGenerationHelper CreateCodeGenerationHelperForCompileUnitGenerator(ICompileUnitGenerator generator) => Create(generator);
    }
}
