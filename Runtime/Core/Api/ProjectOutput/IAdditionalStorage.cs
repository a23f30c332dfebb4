/*
 * Declares extra project storage that is loaded, saved and deleted by path and file name, plus
 * per-target queries returning referenced assemblies, build files, build directories, files to
 * ignore and simulation files.
 */
using Core.Api.Platform;

namespace Core.Api.ProjectOutput
{
    public interface IAdditionalStorage
    {
        void Load(string sourcePath, string fileName);

        void Save(string destinationPath, string fileName);

        void Delete(string path, string fileName);

        string[] GetReferencedAssemblies(TargetPlatform buildTarget);

        string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget);

        string[] GetBuildDirectories(string sourcePath, string fileName, TargetPlatform buildTarget);

        string[] GetFilesToIgnore(string sourcePath, TargetPlatform buildTarget);

        string[] GetSimulationFiles(TargetPlatform buildTarget);
    }
}
