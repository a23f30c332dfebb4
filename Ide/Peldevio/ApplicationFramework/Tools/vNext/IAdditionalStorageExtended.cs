/*
 * Extends additional storage with lookup of build file infos for a source path, a file name and a
 * target platform.
 */
using Core.Api.Platform;
using Core.Api.ProjectOutput;

namespace Peldevio.ApplicationFramework.Tools.vNext
{
    public interface IAdditionalStorageExtended : IAdditionalStorage
    {
        BuildFileInfo[] GetBuildFileInfos(string sourcePath, string fileName, TargetPlatform buildTarget);
    }
}
