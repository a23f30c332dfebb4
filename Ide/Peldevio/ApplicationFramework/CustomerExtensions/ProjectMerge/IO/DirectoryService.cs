/*
 * Wraps System.IO directory and file calls in an injectable service exported through MEF, and
 * hands forced directory deletion to FileHelper. MoveDirectory builds on the other members,
 * falling back to a recursive copy and delete when the two paths have different roots.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO
{
  [Export(typeof(IDirectoryService))]
  public class DirectoryService : IDirectoryService
  {
    private readonly FileHelper _file;
    /// <summary>
    /// The parameterless constructor lets MEF create the service; the other takes the FileHelper
    /// used for deletions.
    /// </summary>
    public DirectoryService() : this(new FileHelper()) { }
    public DirectoryService(FileHelper file)
    {
      _file = file;
    }

    /// <summary>
    /// Returns only the files directly in path; GetAllFiles also searches every subdirectory.
    /// </summary>
    public IEnumerable<string> GetFiles(string path)
    {
      return Directory.GetFiles(path);
    }

    public IEnumerable<string> GetFiles(string path, string searchPattern)
    {
      return Directory.GetFiles(path,searchPattern);
    }

    public IEnumerable<string> GetAllFiles(string path, string searchPattern)
    {
      return Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories);
    }

    public IEnumerable<string> GetAllDirectories(string path, string searchPattern)
    {
      return Directory.GetDirectories(path, searchPattern, SearchOption.AllDirectories);
    }

    public bool DirectoryExists(string path)
    {
      return Directory.Exists(path);
    }

    public void CreateDirectory(string directoryPath)
    {
      Directory.CreateDirectory(directoryPath);
    }

    public void DeleteDirectory(string directoryPath, bool forceDeletionOfReadonlyAndSystemItems)
    {
      _file.DeleteDirectory(directoryPath, forceDeletionOfReadonlyAndSystemItems);
    }

    public string GetDirectoryRoot(string path)
    {
      return Directory.GetDirectoryRoot(path);
    }

    public void MoveDirectory(string sourceDirectory, string destinationDirectory)
    {
      // A missing source is ignored rather than reported.
      if (!DirectoryExists(sourceDirectory)) return;

      // Directory.Move can't move files between volumes so check for that
      if (GetDirectoryRoot(sourceDirectory) != GetDirectoryRoot(destinationDirectory))
      {
        // With different roots, such as C:\ and D:\, the tree is copied and the source is then
        // deleted without forcing read-only items. CopyFile does not overwrite, so a file already
        // in the destination throws before the delete and the source stays in place.
        CopyAllFiles(new DirectoryInfo(sourceDirectory), new DirectoryInfo(destinationDirectory));

        DeleteDirectory(sourceDirectory, false);
      }
      else
        Directory.Move(sourceDirectory, destinationDirectory);
    }

    public void ClearDirectory(string directoryPath)
    {
      // Deletes the top-level files, then passes each subfolder to DeleteDirectory, leaving
      // directoryPath itself in place.
      foreach (string file in GetFiles(directoryPath))
        DeleteFile(file);

      string[] fileOrDirList = Directory.GetDirectories(directoryPath);
      for (int i = 0; i < fileOrDirList.Length; i++)   
        DeleteDirectory(fileOrDirList[i], false);
    }

    public bool FileExists(string filePath)
    {
      return File.Exists(filePath);
    }

    public void CopyFile(string sourceFilePath, string destinationFilePath)
    {
      File.Copy(sourceFilePath, destinationFilePath);
    }

    public void DeleteFile(string filePath)
    {
      File.Delete(filePath);
    }

    public bool CompareFiles(string file1, string file2)
    {
      // Equal path strings return true without opening either file; the check is ordinal, so paths
      // differing only in case still open both.
      if (file1 == file2)
        return true;

      var stream1 = new FileStream(file1, FileMode.Open, FileAccess.Read);
      var stream2 = new FileStream(file2, FileMode.Open, FileAccess.Read);
      long length1 = stream1.Length;
      long length2 = stream2.Length;
      // Different lengths give false without reading a byte.
      bool equal = length1 == length2;
      int byte1 = 0;
      // Reads both files in step until a mismatch or the end; at the end both reads return -1,
      // which counts as equal and stops the loop. For two equal 3-byte files, the fourth pass
      // reads -1 from each and the method returns true.
      while (equal && byte1 != -1)
      {
        byte1 = stream1.ReadByte();
        equal = byte1 == stream2.ReadByte();
      }
      stream1.Close();
      stream2.Close();
      return equal;
    }

    #region helper
    /// <summary>
    /// Check folders recursively and copy files
    /// </summary>
    private void CopyAllFiles(DirectoryInfo directory, DirectoryInfo targetDirectory)
    {
      if (!DirectoryExists(targetDirectory.FullName))
        targetDirectory.Create();

      foreach (var file in directory.GetFiles())
        CopyFile(file.FullName, Path.Combine(targetDirectory.FullName, file.Name));

      foreach (var directoryInfo in directory.GetDirectories())
        CopyAllFiles(directoryInfo, new DirectoryInfo(Path.Combine(targetDirectory.FullName, directoryInfo.Name)));
    }
    #endregion
  }
}
