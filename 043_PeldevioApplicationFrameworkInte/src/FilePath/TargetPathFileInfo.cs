namespace Peldevio.ApplicationFramework.Interfaces.FilePath
{
    /// <summary>
    /// The parts of a target file path that <see cref="IFilePathLogic"/> builds: the directory, the file's name
    /// (or the name used when none is given), the subfolder and the name shown to the user.
    /// </summary>
    public class TargetPathFileInfo
    {
        public TargetPathFileInfo(FileDirectory fileDirectory, string fileName, string defaultFileName, string subFolder, string displayName)
        {
            FileDirectory = fileDirectory;
            FileName = fileName;
            DefaultFileName = defaultFileName;
            SubFolder = subFolder;
            DisplayName = displayName;
        }

        public FileDirectory FileDirectory { get; }

        public string FileName { get; }

        public string DefaultFileName { get; }

        public string SubFolder { get; }

        public string DisplayName { get; }
    }
}
