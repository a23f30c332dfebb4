using System.IO;
using System.Linq;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// A zip file generator that compresses the project files and folders into a destination file.
    /// </summary>
    /// <remarks>
    /// Items inside .neoapp (OutDir), .neobin (CompilerTempDir) and .artifacts (LastCompilation) are not added
    /// into the compressed file
    /// </remarks>
    public class CompressedProjectGenerator
    {
        private readonly ITargetInfo targetInfo;

        private DirectoryHelper _directoryHelper;
        private FileHelper _fileHelper;
        private PeldevioZipFileFactory _peldevioZipFileFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressedProjectGenerator"/> class.
        /// </summary>
        /// <param name="targetInfo">The target information.</param>
        public CompressedProjectGenerator(ITargetInfo targetInfo)
        {
            this.targetInfo = targetInfo;
        }

        /// <summary>
        /// Compress the project located at <see cref="ITargetInfo.ProjectPath"/> and saves it to <paramref name="destinationFilePath"/>
        /// </summary>
        /// <param name="destinationFilePath">The full file path where the compressed project is to be saved</param>
        /// <param name="password">The password to protect the compressed project file from unauthorized to extraction</param>
        public void CompressTo(string destinationFilePath, string password)
        {
            // Runs before the archive is created, so an existing file at the destination is
            // deleted and the target folder exists.
            PrepareDestination(destinationFilePath);

            // Collected before the archive is written to the destination.
            var allDirectories = DirectoryHelper.GetDirectories(targetInfo.ProjectPath);
            using (var archive = ZipFileFactory.CreateZipFile(destinationFilePath, password))
            {
                var rootFolder = archive;
                // Root files are added separately because the loop below only covers subfolders.
                rootFolder.AddAllFilesInRoot(targetInfo.ProjectPath);                
                // A null directory list is treated as empty, leaving only the root files.
                foreach (string directoryPath in allDirectories ?? Enumerable.Empty<string>())
                {
                    if (ShouldAddFolderInCompression(directoryPath))
                    {
                        // Each folder is added on its own; excluded folders and their subfolders
                        // are skipped because the test below also matches subfolders.
                        rootFolder.AddFiles(directoryPath);
                    }
                }
                
                rootFolder.SaveZipFile();
            }
        }

        private bool ShouldAddFolderInCompression(string directoryPath)
        {
            // Output, compiler temp and artifact folders, and everything beneath them, are left
            // out of the archive.
            if (IsOutFolder(Path.Combine(targetInfo.ProjectPath, ApplicationDevelopmentConstants.OutputDirectory), directoryPath)) return false;
            if (IsOutFolder(Path.Combine(targetInfo.ProjectPath, CompilerConstants.CompilerTempDir), directoryPath)) return false;
            if (IsOutFolder(Path.Combine(targetInfo.ProjectPath, Constants.ArtifactFolderName), directoryPath)) return false;

            return true;
        }

        private bool IsOutFolder(string outFolder, string folderToTest)
        {
            // Matches the folder itself or any folder nested inside it.
            return DirectoryHelper.AreSame(outFolder, folderToTest) || DirectoryHelper.IsSubFolder(outFolder, folderToTest);
        }

        /// <remarks>
        /// Check if it is a .neoproj file. Only check the file name as the folder we have is a copy, so will fail the 
        /// reference check. We decide to accept this impossiblity but instead we will only check the file name.
        /// we already known the folder is a copy, so the chance of a user creating a compressed project and put it as 
        /// a file inside the folder its extracting is almost impossible.
        /// </remarks>
        private bool IsThisProjectCompressedFile(string destinationFilePath)
        {
            return DirectoryHelper.AreSame(targetInfo.ProjectPath, destinationFilePath);
        }

        private void PrepareDestination(string destinationFilePath)
        {
            // Any previous archive at the destination is replaced rather than appended to.
            if (FileHelper.Exists(destinationFilePath))
            {
                FileHelper.Delete(destinationFilePath);
            }

            // The destination folder is created when missing so the archive can be written.
            var directoryName = Path.GetDirectoryName(destinationFilePath);
            if (!DirectoryHelper.Exists(directoryName))
            {
                DirectoryHelper.CreateDirectory(directoryName);
            }
        }



        /// <summary>
        /// Created on first use when not set; the internal setter lets the helper be replaced.
        /// </summary>
        internal DirectoryHelper DirectoryHelper
        {
            get
            {
                return _directoryHelper ?? (_directoryHelper = new DirectoryHelper());
            }
            set
            {
                _directoryHelper = value;
            }
        }

        internal FileHelper FileHelper
        {
            get
            {
                return _fileHelper ?? (_fileHelper = new FileHelper());
            }
            set
            {
                _fileHelper = value;
            }
        }

        /// <summary>
        /// Created on first use when not set; the internal setter lets the archive factory be
        /// replaced.
        /// </summary>
        internal PeldevioZipFileFactory ZipFileFactory
        {
            get
            {
                return _peldevioZipFileFactory ?? (_peldevioZipFileFactory = new PeldevioZipFileFactory());
            }
            set
            {
                _peldevioZipFileFactory = value;
            }
        }
    }
}
