/*
 * Writes merged files into the output folder and keeps each file's position relative to the
 * project root it came from, template or extension. For each file, GetRelativeDirectory strips the
 * matching root from the file's directory and trims separator characters. PersistFileInfos then
 * joins the remainder to OutputFolderPath and calls SaveAt there. A directory under neither root
 * gets an empty relative part, so that file lands directly in the output folder.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.PostMergeActions;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;


[Export(typeof(IFilePersister))]
internal class FilePersister : IFilePersister
{
    public void PersistFileInfos(MergeProjectsInfo mergeProjectsInfo, IEnumerable<FileInfo> mergedFiles)
    {
        foreach (var mergedFile in mergedFiles)
        {
            var relativeDirectory = this.GetRelativeDirectory(mergeProjectsInfo, mergedFile);
            var targetPath = Path.Combine(mergeProjectsInfo.OutputFolderPath, relativeDirectory);

            mergedFile.SaveAt(targetPath);
        }
    }

    private string GetRelativeDirectory(MergeProjectsInfo mergeProjectsInfo, FileInfo mergedFile)
    {
        var relativeDirectory = string.Empty;

        // The template root is checked before the extension root. If one root folder contains
        // the other, the template branch wins.
        if (IsInFolder(mergedFile.Directory, mergeProjectsInfo.TemplateInfo.ProjectFolderPath))
        {
            // Replace removes every occurrence of the root string, not only the leading one. With
            // root C:\T and directory C:\T\Src the result is \Src, which the trim below turns into
            // Src.
            relativeDirectory = mergedFile.Directory.Replace(mergeProjectsInfo.TemplateInfo.ProjectFolderPath, string.Empty);
        }
        else if (mergedFile.Directory.StartsWith(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath))
        {
            // This branch is reached through a plain prefix test, without the boundary check that
            // IsInFolder applies.
            relativeDirectory = mergedFile.Directory.Replace(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath, string.Empty);
        }

        // Strips directory separators, the path-list separator and the volume separator from both
        // ends, so Path.Combine treats the result as relative rather than rooted.
        return relativeDirectory.Trim(Path.DirectorySeparatorChar, 
            Path.AltDirectorySeparatorChar, Path.PathSeparator, Path.VolumeSeparatorChar);
    }

    /// <summary>
    /// With folder C:\T, directory C:\T\Src passes because the next character is a separator, while
    /// C:\Temp fails because the next character is e and the folder does not end in a separator. An
    /// equal string or an empty folder path always passes.
    /// </summary>
    internal static bool IsInFolder(string directory, string folderPath)
    {
        if (!directory.StartsWith(folderPath))
        {
            return false;
        }

        if (directory.Length <= folderPath.Length || folderPath.Length == 0)
        {
            return true;
        }

        var last = folderPath[folderPath.Length - 1];
        var next = directory[folderPath.Length];
        return last == Path.DirectorySeparatorChar || last == Path.AltDirectorySeparatorChar
            || next == Path.DirectorySeparatorChar || next == Path.AltDirectorySeparatorChar;
    }
}
