/*
 * Declares loading every file and directory under a path, with the outcome reported in a
 * MergeResult.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.PostMergeActions
{
    using Result;

    public interface IFileLoader
    {
        MergeResult LoadAllFilesAndDirectories(string path);
    }
}
