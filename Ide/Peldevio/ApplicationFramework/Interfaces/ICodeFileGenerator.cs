/*
 * Generates a project item's code file and gives its path, exposing the target and target info it
 * holds. ICompileUnit receives it when writing C# code.
 */
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ICodeFileGenerator
    {
        void GenerateCodeFile(IProjectItem projectItem);
        ITarget Target { get; }
        ITargetInfo TargetInfo { get; }
        string GetCodeFilePath(IProjectItem projectItem);
        void AddObjectType(IProjectItem projectItem);
    }
}
