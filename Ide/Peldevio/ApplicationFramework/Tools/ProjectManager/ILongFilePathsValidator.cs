/*
 * Validates a project path, returning a bool and an error through an out parameter.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    internal interface ILongFilePathsValidator
    {
        bool Validate(string projectPath, out string error);
    }
}
