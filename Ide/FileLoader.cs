/*
 * Collects every path the directory service reports under a template folder, files first and then
 * folders, wraps each one as a FileInfo through the injected factory, and appends them all to a
 * merge result that the loader keeps for its whole lifetime.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.PostMergeActions;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.Common.Utilities;

[Export(typeof(IFileLoader))]
internal class FileLoader : IFileLoader
{
    private readonly IDirectoryService directoryService;
    private readonly IFileInfoFactory fileInfoFactory;
    /// <summary>
    /// Created once in the constructor and never replaced, so each call to
    /// LoadAllFilesAndDirectories adds to the same list and returns the same object.
    /// </summary>
    private readonly MergeResult mergeResult;

    [ImportingConstructor]
    public FileLoader(IDirectoryService directoryService, IFileInfoFactory fileInfoFactory)
    {
        this.directoryService = directoryService;
        this.fileInfoFactory = fileInfoFactory;
        this.mergeResult = new MergeResult();
    }

    private IEnumerable<FileInfo> GatherFileInfos(string folderPath)
    {
        var files = this.directoryService.GetAllFiles(folderPath, "*");
        var folders = this.directoryService.GetAllDirectories(folderPath, "*");

        // Files precede folders in the sequence. Select is deferred, so the factory runs only when
        // the sequence is enumerated.
        return files.Concat(folders).Select(this.CreateFileInfo);
    }

    public MergeResult LoadAllFilesAndDirectories(string templateFolderPath)
    {
        var allFoundFiles = this.GatherFileInfos(templateFolderPath);

        this.mergeResult.MergedFiles.AddRange(allFoundFiles);

        return this.mergeResult;
    }

    private FileInfo CreateFileInfo(string path)
    {
        var newFileInfo = this.fileInfoFactory.CreateFileInfo(path);

        return newFileInfo;
    }
}
