/*
 * Declares saving the merged file objects for the project pair described by MergeProjectsInfo.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.PostMergeActions
{
    using System.Collections.Generic;
    using IO;
    using Mergers;

    public interface IFilePersister
    {
        void PersistFileInfos(MergeProjectsInfo mergeProjectsInfo, IEnumerable<FileInfo> mergedFiles);
    }
}
