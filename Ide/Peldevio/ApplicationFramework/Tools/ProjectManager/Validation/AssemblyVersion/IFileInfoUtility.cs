/*
 * Reads assembly file information for the file at a given path.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    internal interface IFileInfoUtility
    {
        AssemblyFileInformation Get(string pathToFile);
    }
}
