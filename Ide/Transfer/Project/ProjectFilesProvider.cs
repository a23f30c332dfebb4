/*
 * Decides, for a project transfer to a terminal, which local output files to send, which terminal
 * files to keep, which CABs to install or uninstall and which items to offer for confirmation.
 * GenerateFilePaths reads the local output folder, filtered by a blacklist list or service and by
 * export-related names. It matches that list against the terminal's project folder XML and the
 * file dates from ITerminalInfoSubset. Each file is then sorted by project GUID match, keep rules,
 * user storage rules and a timestamp comparison. The options are read from properties, so they
 * must be set before the call.
 */
namespace Transfer.Project
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Transfer.Communication;
    using Transfer.Resources;
    using Transfer.Utilities;

    public sealed class ProjectFilesProvider : IProjectOutputFileProvider
    {
        /// <summary>
        /// The constructors set at most one blacklist source, blacklistService or blacklistedFiles;
        /// shouldBeKeptFiles only comes with blacklistedFiles. Any of them may stay null, which
        /// disables that filter.
        /// </summary>
        private readonly IBlacklistService blacklistService;
        private readonly IEnumerable<string> blacklistedFiles;
        private readonly IEnumerable<string> shouldBeKeptFiles;
        private IProgress<TransferResult> progress;

        public ProjectFilesProvider()
        {
        }

        public ProjectFilesProvider(IBlacklistService blacklistService)
        {
            this.blacklistService = blacklistService;
        }

        public ProjectFilesProvider(IEnumerable<string> blacklistedFiles)
        {
            this.blacklistedFiles = blacklistedFiles;
        }

        public ProjectFilesProvider(IEnumerable<string> blacklistedFiles, IEnumerable<string> shouldBeKeptFiles) : this(blacklistedFiles)
        {
            this.shouldBeKeptFiles = shouldBeKeptFiles;
        }

        /// <summary>
        /// Result of GetLastModifiedTime, which compares the local write time with the date the
        /// terminal reports, within a two-second tolerance.
        /// </summary>
        private enum FileComparisonResult
        {
            Unknown = 0,
            Identical = 1,
            DestinationNewer = 2,
            SourceNewer = 3,
            NoInformation = 4,
            Unrelated = 5
        }

        public string ProjectPath { get; set; }

        public string OutputPath { get; set; }

        public bool KeepIfDestinationIsNewer { get; set; }

        public bool KeepIfOnlyExistsOnDestination { get; set; }

        public bool AcceptPossibleConflicts { get; set; }

        public bool OverwriteDatabaseIfModified { get; set; }

        /// <summary>
        /// GenerateFilePathsInternal returns null only when the terminal has no project folder
        /// element for its TargetPath; that case surfaces as a FileProvisioningException.
        /// </summary>
        public ProjectOutputFiles GenerateFilePaths(ITerminalInfoSubset terminalInfoSubset, bool isProjectGuidsMatch, bool isDatabaseMatch)
        {
            var result = this.GenerateFilePathsInternal(isProjectGuidsMatch, isDatabaseMatch, terminalInfoSubset);
            if (result == null)
            {
                throw new FileProvisioningException(TransferLibTexts.LocalizedText27);
            }

            return result;
        }

        public void AttachProgress(IProgress<TransferResult> progress)
        {
            this.progress = progress;
        }

        private ProjectOutputFiles GenerateFilePathsInternal(bool isProjectGuidsMatch, bool isDatabaseMatch, ITerminalInfoSubset terminalInfoSubset)
        {
            // CabsToUninstall starts as a copy of every installed CAB; matched CABs are removed
            // from it below, so what remains are installed CABs with no local file of the same
            // name.
            var outputFiles = new ProjectOutputFiles
                                  {
                                      FilesToKeep = new List<string>(),
                                      FilesToSend = new List<string>(),
                                      CabsToInstall = new List<string>(),
                                      CabsToUninstall = terminalInfoSubset.InstalledCabs.ToList(),
                                      ItemsToConfirm = new List<ItemToConfirm>()
                                  };

            var projectFolderElement = terminalInfoSubset.GetProjectFolderElement(terminalInfoSubset.TargetPath);
            if (projectFolderElement == null)
            {
                return null;
            }

            // Materialized so CAB matching can remove entries and every later step sees the same
            // list.
            var localFiles = this.GetListOfFiles().ToList();

            if (terminalInfoSubset.IsWindowsCe)
            {
                // Path.GetExtension includes the dot and AreEqual ignores case, so Setup.cab and
                // SETUP.CAB both count.
                var cabFilesToInstall = localFiles.Where(x => AreEqual(Path.GetExtension(x), ".CAB")).ToList();
                foreach (var cabFileToInstall in cabFilesToInstall)
                {
                    // Installed entries are compared with the local name minus its extension:
                    // Setup.cab matches an installed Setup, which then stays installed and is
                    // dropped from the local list; an unmatched CAB is queued for install and also
                    // goes through the file rules below.
                    var cabFileToKeep = terminalInfoSubset.InstalledCabs.FirstOrDefault(
                        x => AreEqual(x, Path.GetFileNameWithoutExtension(cabFileToInstall)));
                    if (cabFileToKeep != null)
                    {
                        localFiles.Remove(cabFileToInstall);
                        outputFiles.CabsToUninstall.Remove(cabFileToKeep);
                    }
                    else
                    {
                        outputFiles.CabsToInstall.Add(cabFileToInstall);
                    }
                }
            }

            // Without file information from the terminal nothing can be compared, so every
            // remaining local file is sent; the CAB lists above still apply.
            if (!terminalInfoSubset.HasFileInfo)
            {
                localFiles.ForEach(x => outputFiles.FilesToSend.Add(x));
                return outputFiles;
            }

            // Files listed on the terminal under a folder chosen by a string-table name, with no
            // local file of the same name in the matching local folder, become items to confirm;
            // the result is null when no such folder exists on the terminal.
            var foldersToConfirm = this.CreateFolderTree(projectFolderElement, localFiles.Where(x => global::StringExtensions.ContainsWithComparison(x, $"{StringTable.GetString(20718)}{Path.DirectorySeparatorChar}", StringComparison.InvariantCultureIgnoreCase)))?.ToList();
            foldersToConfirm?.ForEach(x => outputFiles.ItemsToConfirm.AddFile(x));

            // Data storages are overwritten when the project GUIDs differ, or when the databases
            // match and OverwriteDatabaseIfModified is set; with matching GUIDs and differing
            // databases it stays false, so user storages are kept.
            var overwriteDataStorage = false;
            if (!isProjectGuidsMatch)
            {
                overwriteDataStorage = true;
            }
            else if (isDatabaseMatch && this.OverwriteDatabaseIfModified)
            {
                overwriteDataStorage = true;
            }

            var outputFilesWithFullPath = new List<string>();
            foreach (var outputFile in localFiles)
            {
                // FilesToKeep and outputFilesWithFullPath get this path from GetOutputFullPath,
                // while FilesToSend gets the local path as read from OutputPath.
                string fileName = this.GetOutputFullPath(outputFile);
                outputFilesWithFullPath.Add(fileName);

                var modifiedTime = this.GetLastModifiedTime(projectFolderElement, outputFile, terminalInfoSubset);

                // This runs before the GUID check, so even for a mismatched project a terminal
                // file newer than the local one is offered for confirmation instead of sent, when
                // it is a confirm item and KeepIfDestinationIsNewer is set.
                if (modifiedTime == FileComparisonResult.DestinationNewer && this.KeepIfDestinationIsNewer && IsItemToConfirm(outputFile))
                {
                    outputFiles.ItemsToConfirm.AddFile(outputFile);
                    continue;
                }

                // not a match, always download
                if (!isProjectGuidsMatch)
                {
                    outputFiles.FilesToSend.Add(outputFile);
                    continue;
                }

                // always keep files that should be kept
                if (this.IsKeepFile(outputFile))
                {
                    outputFiles.FilesToKeep.Add(fileName);
                    continue;
                }

                // always keep user storages
                if (IsUserStorage(outputFile) && !overwriteDataStorage)
                {
                    outputFiles.FilesToKeep.Add(fileName);
                    continue;
                }

                // keep if the same file exists on terminal
                if (modifiedTime == FileComparisonResult.Identical)
                {
                    // Identical means within two seconds; NoInformation, SourceNewer and
                    // unconfirmed DestinationNewer fall through to sending.
                    outputFiles.FilesToKeep.Add(fileName);
                    continue;
                }

                outputFiles.FilesToSend.Add(outputFile);
            }

            // Paths the terminal lists under the project folder; they are compared
            // case-insensitively with the kept and output paths below.
            var filesOnDestination = terminalInfoSubset.GetFiles(projectFolderElement).ToList();

            if (this.KeepIfOnlyExistsOnDestination)
            {
                // Files present only on the terminal: not kept, not already among foldersToConfirm
                // and not produced locally; of those, only confirm items are offered for
                // confirmation.
                var results = filesOnDestination.Except(outputFiles.FilesToKeep, StringComparer.InvariantCultureIgnoreCase);
                var unexpectedFilesToIgnore = results.Except(foldersToConfirm ?? Enumerable.Empty<string>(), StringComparer.InvariantCultureIgnoreCase);
                this.ExcludeFiles(unexpectedFilesToIgnore, outputFilesWithFullPath).Where(x => IsItemToConfirm(x)).ToList().ForEach(x => outputFiles.ItemsToConfirm.AddFile(x));
            }

            if (isProjectGuidsMatch)
            {
                // For a matching project, root folders whose lower-cased relative path is a key of
                // FoldersToConfirm become folder items listing the names of terminal files beneath
                // them.
                var projectFiles = this.GetAllFilesFromProject(projectFolderElement, terminalInfoSubset).Where(x => LibraryConstants.FoldersToConfirm.ContainsKey(x.ToLowerInvariant()));
                projectFiles.ToList().ForEach(x => outputFiles.ItemsToConfirm.Add(new ItemToConfirm(x) { ItemType = ProjectItemType.Folder, ChildItems = this.CreateFilePathsToConfirm(x, filesOnDestination) }));
            }

            // Terminal files under the module folder, and for a matching project without data
            // overwrite its storages, are also added to FilesToKeep.
            this.CompareProjectFilesFromModelWithCabRules(filesOnDestination, overwriteDataStorage, isProjectGuidsMatch).ForEach(x => outputFiles.FilesToKeep.Add(x));

            return outputFiles;
        }

        /// <summary>
        /// Takes terminal paths under item at any depth (a case-sensitive prefix match with a
        /// separator) and keeps only the file names, so A\B\c.txt under A yields c.txt.
        /// </summary>
        private List<string> CreateFilePathsToConfirm(string item, List<string> filesOnDestination)
        {
            return filesOnDestination
                .Where(x => x.StartsWith($"{item}{Path.DirectorySeparatorChar}"))
                .Select(x => Path.GetFileName(x))
                .ToList();
        }

        /// <summary>
        /// Module-folder files are kept in every case; user storages and the storage definition are
        /// kept only when the GUIDs match and data storage is not being overwritten.
        /// </summary>
        private List<string> CompareProjectFilesFromModelWithCabRules(List<string> filesOnDestination, bool overwriteDataStorage, bool isProjectGuidsMatch)
        {
            var compareResult = new List<string>();
            foreach (var fileOnDestination in filesOnDestination)
            {
                if (this.IsInModuleFolder(fileOnDestination))
                {
                    compareResult.Add(fileOnDestination);
                    continue;
                }

                if (!isProjectGuidsMatch || overwriteDataStorage)
                {
                    continue;
                }

                if (IsUserStorage(fileOnDestination) || IsStorageDefinition(fileOnDestination))
                {
                    compareResult.Add(fileOnDestination);
                }
            }

            return compareResult;
        }

        /// <summary>
        /// Matches FilesRelatedToExport by file name; GetListOfFiles uses it to drop such files
        /// from the local list, so they are neither sent nor kept.
        /// </summary>
        private bool IsFilesToKeep(string fileName)
        {
            return LibraryConstants.FilesRelatedToExport.Any(x => AreEqual(x, Path.GetFileName(fileName)));
        }

        /// <summary>
        /// A null shouldBeKeptFiles means no file is forced to be kept.
        /// </summary>
        private bool IsKeepFile(string fileName)
        {
            return this.shouldBeKeptFiles != null && this.shouldBeKeptFiles.Any(x => AreEqual(x, Path.GetFileName(fileName)));
        }

        /// <summary>
        /// Linear scan per file with AreEqual, so the cost grows with files times excludedNames.
        /// </summary>
        private IEnumerable<string> ExcludeFiles(IEnumerable<string> files, IList<string> excludedNames)
        {
            return files.Where(x => !excludedNames.Any(y => AreEqual(y, x)));
        }

        /// <summary>
        /// Finds the first root folder whose name contains a string-table value, prefixes each of
        /// its file names with another string-table value, and keeps those whose file name appears
        /// in none of outputFolders.
        /// </summary>
        private IEnumerable<string> CreateFolderTree(XmlElement projectFolderElement, IEnumerable<string> outputFolders)
        {
            var itemOnDestination = this.GetProjectRootItems(projectFolderElement).FirstOrDefault(x => x?.Name == ProjectItemType.Folder.ToString() && x.Attribute("name") != null && global::StringExtensions.ContainsWithComparison(x.Attribute("name").Value, StringTable.GetString(20731), StringComparison.OrdinalIgnoreCase));
            var filesFromDestination = itemOnDestination?.Elements().Where(x => x?.Name == ProjectItemType.File.ToString()).Select(x => StringTable.GetString(20621) + x.Attribute("name")?.Value);
            if (filesFromDestination == null)
            {
                return null;
            }

            return filesFromDestination.Where(x => outputFolders.All(y => !AreEqual(Path.GetFileName(y), Path.GetFileName(x))));
        }

        private IEnumerable<string> GetAllFilesFromProject(XmlElement projectFolderElement, ITerminalInfoSubset terminalInfoSubset)
        {
            // Takes each root folder's last attribute as its path, which depends on the attribute
            // order in the terminal's XML, and makes it relative to TargetProjectPath.
            return this.GetProjectRootItems(projectFolderElement).Where(x => x?.Name == ProjectItemType.Folder.ToString()).Select(x => x.LastAttribute?.Value).ToList().Select(x => FileHelper.GetRelativeFolderPath(x, terminalInfoSubset.TargetProjectPath, false));
        }

        private IEnumerable<string> GetListOfFiles()
        {
            var files = FileHelper.CreateArrayOfFiles(this.OutputPath);
            IEnumerable<string> result = files;

            // An empty blacklistedFiles list skips the Except; when blacklistService is set, its
            // filter runs on the full file list and replaces this result.
            if (this.blacklistedFiles != null)
            {
                if (this.blacklistedFiles.Any())
                {
                    result = files.Except(this.blacklistedFiles, StringComparer.InvariantCultureIgnoreCase);
                }
            }

            if (this.blacklistService != null)
            {
                result = this.BlacklistFiles(files);
            }

            // Export-related files are removed last, whichever blacklist applied.
            result = result?.Where(x => !this.IsFilesToKeep(x));

            return result;
        }

        private IEnumerable<string> BlacklistFiles(IEnumerable<string> files) => files.Where(this.PassedBlacklisting).ToList();

        private static bool IsUserStorage(string fileNameWithPath)
        {
            // Compares the name without extension, so Name.db and Name.xml both match a storage
            // name Name.
            return LibraryConstants.NameOfStoragesToKeepOnProjectUpdate.Any(x => AreEqual(Path.GetFileNameWithoutExtension(fileNameWithPath), x));
        }

        private static bool IsStorageDefinition(string fileNameWithPath)
        {
            // The whole path, not only its file name, must equal the string-table value.
            return AreEqual(StringTable.GetString(20780), fileNameWithPath);
        }

        private static bool IsAdditionalStorage(string fileNameWithPath)
        {
            // A path with no directory gives null from GetDirectoryName, which ?? turns into
            // false.
            return Path.GetDirectoryName(fileNameWithPath)?.EndsWith(StringTable.GetString(20687), StringComparison.InvariantCultureIgnoreCase) ?? false;
        }

        private bool IsInModuleFolder(string fileName)
        {
            var directoryName = Path.GetDirectoryName(fileName);
            if (directoryName == null)
            {
                return false;
            }

            // Appending a separator to both sides makes the prefix match whole folder names: for
            // folder name M, M\x and M\Sub\x match but MX\x does not.
            return $"{directoryName}{Path.DirectorySeparatorChar}".StartsWith($"{StringTable.GetString(20673)}{Path.DirectorySeparatorChar}", StringComparison.InvariantCultureIgnoreCase);
        }

        private static bool IsItemToConfirm(string fileName)
        {
            // The dictionary lookup key is the lower-cased file name.
            return IsAdditionalStorage(fileName) || LibraryConstants.FilesToConfirm.ContainsKey(Path.GetFileName(fileName.ToLowerInvariant()));
        }

        /// <summary>
        /// Returns Unrelated without file info, NoInformation when the terminal reports no date for
        /// the file, and otherwise compares the two times within a two-second window.
        /// </summary>
        private FileComparisonResult GetLastModifiedTime(XmlElement projectFolderElement, string fileName, ITerminalInfoSubset terminalInfoSubset)
        {
            if (!terminalInfoSubset.HasFileInfo)
            {
                return FileComparisonResult.Unrelated;
            }

            var fileNameWithoutExtension = Path.GetFileName(fileName)?.ToLowerInvariant();
            // When the relative folder is empty the file is looked up in the project folder
            // element; otherwise it is looked up in the matching terminal subfolder, and
            // NoInformation results if that subfolder is absent.
            var outputProjectFolder = GetRelativeFolderPath(fileName, this.OutputPath);
            var targetFolder = Path.Combine(terminalInfoSubset.TargetPath, outputProjectFolder);

            string remoteDateTime = string.Empty;
            if (string.IsNullOrEmpty(outputProjectFolder))
            {
                remoteDateTime = terminalInfoSubset.GetFileDate(projectFolderElement, fileNameWithoutExtension);
            }
            else if (terminalInfoSubset.GetFolderElement(targetFolder) != null)
            {
                remoteDateTime = terminalInfoSubset.GetFileDate(terminalInfoSubset.GetFolderElement(targetFolder), fileNameWithoutExtension);
            }

            if (string.IsNullOrEmpty(remoteDateTime))
            {
                return FileComparisonResult.NoInformation;
            }

            var remoteFileLastWriteTime = Convert.ToDateTime(remoteDateTime).ToUniversalTime();
            var localFileLastWriteTime = File.GetLastWriteTime(fileName).ToUniversalTime();
            // Round-tripping through ToString drops fractions of a second, so both times compare
            // in whole seconds.
            localFileLastWriteTime = Convert.ToDateTime(localFileLastWriteTime.ToString());
            // With local 10:00:00, remote 09:59:57 gives SourceNewer (09:59:59 < 10:00:00), remote
            // 10:00:03 gives DestinationNewer (> 10:00:02), and remote 09:59:58 through 10:00:02
            // gives Identical.
            var localFileLastWriteTimeLimit = localFileLastWriteTime.AddSeconds(2);

            // check for problem with rounding up when device send remote time
            if (remoteFileLastWriteTime.AddSeconds(2) < localFileLastWriteTime)
            {
                return FileComparisonResult.SourceNewer;
            }

            if (remoteFileLastWriteTime > localFileLastWriteTimeLimit)
            {
                return FileComparisonResult.DestinationNewer;
            }

            return FileComparisonResult.Identical;
        }

        /// <summary>
        /// Returns empty for a null, empty or root path; otherwise joins the folder from
        /// GetRelativeFolderPath against OutputPath with the file name.
        /// </summary>
        private string GetOutputFullPath(string fileNameWithPath)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(fileNameWithPath))
            {
                return result;
            }

            var directoryName = Path.GetDirectoryName(fileNameWithPath);
            if (directoryName == null)
            {
                return result;
            }

            var name = Path.GetFileName(fileNameWithPath);
            result = Path.Combine(GetRelativeFolderPath(Path.Combine(directoryName, name), this.OutputPath), name);
            return result;
        }

        private IEnumerable<XElement> GetProjectRootItems(XmlElement projectFolderElement)
        {
            // Reparses each child node's OuterXml into an XElement so LINQ to XML queries can run
            // over the XmlElement's children.
            return projectFolderElement.ChildNodes.Cast<XmlNode>().Select(x => XDocument.Parse(x.OuterXml).Root);
        }

        private static string GetRelativeFolderPath(string path, string basePath)
        {
            return FileHelper.GetRelativeFolderPath(path, basePath, true);
        }

        /// <summary>
        /// Names are compared with invariant culture and ignoring case, so README.TXT equals
        /// readme.txt.
        /// </summary>
        private static bool AreEqual(string first, string second)
        {
            return string.Equals(first, second, StringComparison.InvariantCultureIgnoreCase);
        }

        private bool PassedBlacklisting(string file) => !this.blacklistService.IgnoreFile(file);
    }
}
