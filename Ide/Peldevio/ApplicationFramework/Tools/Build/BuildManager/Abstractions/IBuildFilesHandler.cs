using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    /// <summary>
    /// Copies the files a build needs into the target's folders (BuildFilesHandler implements it).
    /// </summary>
    public interface IBuildFilesHandler
    {
        void AddSimulationFilesFromTools(ITargetInfo targetInfo, ITarget target);
        void CopySimulationFilesToTempDirectory(IAdditionalStorage simulationTool, ITargetInfo targetInfo, ITarget target);
        void DeleteProjectTempFiles(string targetTemp);
    }
}
