namespace Peldevio.ApplicationFramework.Interfaces.FilePath
{
    /// <summary>
    /// The parts of a target file path that <see cref="IFilePathLogic"/> builds: the directory, the file's name
    /// (or the name used when none is given), the subfolder and the name shown to the user. The print screen
    /// gives the screen's title, the spacer and, in the subfolder's place, the file's own date-stamped name
    /// (with its extension, below an optional folder): the file is the title, the spacer and that name.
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
