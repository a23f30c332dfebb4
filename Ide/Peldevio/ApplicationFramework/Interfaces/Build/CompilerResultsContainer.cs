using System;
using System.CodeDom.Compiler;

namespace Peldevio.ApplicationFramework.Interfaces.Build
{
    /// <summary>
    /// The results of a compilation of the generated project.
    /// </summary>
    public interface ICompilerResultsContainer
    {
        CompilerResults CompilerResults { get; }

        bool HasErrors { get; }
    }

    /// <summary>
    /// Holds the compiler results of a build or publish run.
    /// </summary>
    public class CompilerResultsContainer : ICompilerResultsContainer
    {
        public CompilerResultsContainer(CompilerResults compilerResults)
        {
            CompilerResults = compilerResults;
        }

        public CompilerResults CompilerResults { get; }

        public bool HasErrors => CompilerResults != null && CompilerResults.Errors.HasErrors;
    }

    /// <summary>
    /// Thrown when the generated project does not compile; carries the compiler results.
    /// </summary>
    public class CompilerException : Exception
    {
        public CompilerException(ICompilerResultsContainer compilerResult)
        {
            CompilerResult = compilerResult;
        }

        public ICompilerResultsContainer CompilerResult { get; }
    }
}
