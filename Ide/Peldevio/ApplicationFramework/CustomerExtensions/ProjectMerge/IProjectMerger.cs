/*
 * Single entry point that merges the projects described by a MergeProjectsInfo and returns a
 * MergeResult.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge
{
    public interface IProjectMerger
    {
        Result.MergeResult PerformProjectMerge(MergeProjectsInfo mergeProjectsInfo);
    }
}
