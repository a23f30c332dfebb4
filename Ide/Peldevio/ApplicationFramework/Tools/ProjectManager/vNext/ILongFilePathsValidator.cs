/*
 * Checks a project path and returns a pass flag plus error text.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    internal interface ILongFilePathsValidator
    {
        bool Validate(string projectPath, out string error);
    }
}
