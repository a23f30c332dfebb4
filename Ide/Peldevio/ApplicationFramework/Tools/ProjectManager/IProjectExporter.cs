/*
 * Exports asynchronously from a target path into a folder, under an application and executable
 * name, and yields a string.
 */
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Exports a built project.
    /// </summary>
    public interface IProjectExporter
    {
        Task<string> ExportProjectAsync(string targetPath, string toFolder, string applicationName, string executableName, ISystemRequirements systemRequirements);
    }
}
