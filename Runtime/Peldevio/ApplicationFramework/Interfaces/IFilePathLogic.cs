using Peldevio.ApplicationFramework.Interfaces.FilePath;

namespace Peldevio.ApplicationFramework.Interfaces
{
  /// <summary>
  /// Builds and checks target file paths, including FTP-safe names and free disk space.
  /// </summary>
  public interface IFilePathLogic
  {
    /// <summary>
    /// Returns whether the directory exists afterwards.
    /// </summary>
    bool CreateDirectoryIfItDoesNotExist(string path);

    /// <summary>
    /// With overWrite false the returned path avoids an existing file; subFolder is used only when
    /// addSubfolder is true.
    /// </summary>
    string GetTargetPathForFile(FileDirectory fileDirectory,
      string fileName, string fileExtension, bool overWrite, bool addSubfolder, string subFolder);

    /// <summary>
    /// isFtpFriendly makes the name safe for FTP transfer.
    /// </summary>
    string GetTargetPathForFile(FileDirectory fileDirectory,
      string fileName, string fileExtension, bool overWrite, bool addSubfolder, string subFolder, bool isFtpFriendly);

    /// <summary>
    /// showMessageBox controls whether failures are reported to the user in a dialog.
    /// </summary>
    string GetTargetPathForFile(FileDirectory fileDirectory, bool showMessageBox = true);

    /// <summary>
    /// The path of the folder with fileName in it (the folder's own path when fileName is null).
    /// </summary>
    string GetTargetPathForFile(FileDirectory fileDirectory, bool isAbsolutePath, string fileName);

    /// <summary>
    /// overWrite, addSubfolder and isFtpFriendly as in the overloads above.
    /// </summary>
    string GetTargetPathForFile(TargetPathFileInfo targetPathFileInfo, bool overWrite, bool addSubfolder, bool isFtpFriendly);

    string GetSourcePathForFile(FileDirectory fileDirectory);

    /// <summary>
    /// The folder that fileName is read from.
    /// </summary>
    string GetSourcePathForFile(FileDirectory fileDirectory, string fileName);

    string GetFileFormatedDateTimeString();

    /// <summary>
    /// prependSpace adds a leading space so the stamp can be appended to a file name.
    /// </summary>
    string GetFileFormatedDateTimeString(
      DateTimeDisplayFormat dateTimeDisplayFormat, bool showSeconds, bool showDayOfWeek, bool prependSpace, bool isFtpFriendly = false);

    string MakeFileNameFtpFriendly(string fileName);

    /// <summary>
    /// neededHarddiskSpace is in bytes; returns false when the target cannot hold the data.
    /// </summary>
    bool VerifyDiscSpace(FileDirectory fileDirectory, ulong neededHarddiskSpace, string path);

    bool VerifyDrive(FileDirectory fileDirectory, bool showMessageBox = true);

    bool IsThereEnoughFreeDiskSpace(string path, ulong neededHarddiskSpace);

    /// <summary>
    /// Returns the directory only, without a file name.
    /// </summary>
    string GetFullPathDirectory(FileDirectory fileDirectory, bool addSubfolder, string subFolder, bool isFtpFriendly = false);
  }
}
