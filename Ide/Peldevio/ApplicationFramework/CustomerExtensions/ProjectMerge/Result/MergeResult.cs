namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using IO;
    using Resources;

    /// <summary>
    /// Holds information about merge result.
    /// </summary>
    public class MergeResult
    {
        private readonly IList<MergeMessage> mergeMessages;
        private readonly IList<ConflictInfo> conflictInfoList;

        public MergeResult()
        {
            this.mergeMessages = new List<MergeMessage>();
            this.conflictInfoList = new List<ConflictInfo>();
            // The status starts at Null severity; each added message or aggregated result feeds
            // its severity into it.
            this.Result = new MergeResultStatus(MergeResultStatusSeverity.Null);
            this.MergedFiles = new List<FileInfo>();
        }

        /// <summary>
        /// Gets MergeResult status.
        /// </summary>
        public MergeResultStatus Result { get; }

        /// <summary>
        /// Gets status messages.
        /// </summary>
        public IEnumerable<MergeMessage> MergeMessages => this.mergeMessages;

        /// <summary>
        /// Gets or sets all files that need to added to project.
        /// </summary>
        public IList<FileInfo> MergedFiles { get; set; }

        /// <summary>
        /// Gets all conflict information with changes that were done.
        /// </summary>
        public IList<ConflictInfo> ConflictInfos => this.conflictInfoList;

        /// <summary>
        /// Gets or sets a value indicating whether this item has been aggregated.
        /// </summary>
        public bool HasBeenAggregated { get; private set; }

        /// <summary>
        /// Add a message to the result;
        /// </summary>
        /// <param name="severity">Severity level.</param>
        /// <param name="message">Message.</param>
        public void AddMergeResultStatus(MergeResultStatusSeverity severity, string message)
        {
            // The message is kept and its severity is also recorded in the overall status, so the
            // two stay consistent.
            this.mergeMessages.Add(new MergeMessage(severity, message));
            this.Result.AddSeverity(severity);
        }

        /// <summary>
        /// Returns the string representation of the Merge result object.
        /// </summary>
        /// <returns>string of representation of the Merge result.</returns>
        public string GetMergeResultString()
        {
            StringBuilder resultBuilder = new StringBuilder();
            foreach (var mergeMessage in this.mergeMessages)
            {
                resultBuilder.AppendLine(mergeMessage.Message);
            }

            return resultBuilder.ToString();
        }

        /// <summary>
        /// Returns the current Merge result message count.
        /// </summary>
        /// <returns>current message count.</returns>
        public int GetMergeMessageCount()
        {
            return this.mergeMessages.Count;
        }

        /// <summary>
        /// Combines  mergeResult file list with out result and adds conflict info.
        /// </summary>
        /// <param name="mergeResult">Result to aggregate.</param>
        /// <param name="mergeProjectsInfo">details of the project to merge.</param>
        public void AggregateMergeResult(MergeResult mergeResult, MergeProjectsInfo mergeProjectsInfo)
        {
            // Each incoming file replaces any file already listed under the same relative path, so
            // the incoming result wins on duplicates; SingleOrDefault throws if two existing
            // entries already share that path.
            foreach (var fileToKeep in mergeResult.MergedFiles)
            {
                var duplicatedFiles = this.MergedFiles.SingleOrDefault(file => this.GetRelativePath(mergeProjectsInfo, file) == this.GetRelativePath(mergeProjectsInfo, fileToKeep));

                if (duplicatedFiles != null)
                {
                    // The warning is raised only when neither copy has been merged before; once a
                    // file has been through an earlier aggregation or AddFileToMerge, replacing it
                    // is silent.
                    if (!fileToKeep.HasBeenMerged && !duplicatedFiles.HasBeenMerged)
                    {
                        this.AddMergeResultStatus(MergeResultStatusSeverity.Warning, ProjectMergeTextsIde.DuplictaedFileFormat.CurrentCultureFormat(fileToKeep.Path));
                    }

                    // Remove then Add moves the kept file to the end of the list rather than
                    // keeping the old position.
                    this.MergedFiles.Remove(duplicatedFiles);
                    this.MergedFiles.Add(fileToKeep);
                }
                else
                {
                    this.MergedFiles.Add(fileToKeep);
                }
            }

            // Every file now in the list is flagged as merged, so later aggregations treat all of
            // them as already seen and will not warn about them as duplicates.
            this.MergedFiles.ToList().Each(file => file.HasBeenMerged = true);
            this.ConflictInfos.AddRange(mergeResult.ConflictInfos);
            this.HasBeenAggregated = true;
            // The incoming overall severity is folded in directly, in addition to copying its
            // messages below, since the messages are appended without going through
            // AddMergeResultStatus.
            this.Result.AddSeverity(mergeResult.Result.StatusSeverity);
            this.mergeMessages.AddRange(mergeResult.MergeMessages);
        }

        /// <summary>
        /// Adds file information to existing list.
        /// </summary>
        /// <param name="fileInfo">fileinformation.</param>
        public void AddFileToMerge(FileInfo fileInfo)
        {
            fileInfo.HasBeenMerged = true;
            this.MergedFiles.Add(fileInfo);
        }

        /// <summary>
        /// Replaces file information to existing list.
        /// </summary>
        /// <param name="fileInfo">fileinformation.</param>
        public void ReplaceFileInMerge(FileInfo fileInfo)
        {
            // Matching here is by file name only, not relative path, so two files with the same
            // name in different folders count as the same entry; SingleOrDefault throws if more
            // than one already matches.
            var replaceFileInMerge = this.MergedFiles.SingleOrDefault(file => file.FileName == fileInfo.FileName);
            if (replaceFileInMerge != null)
            {
                this.MergedFiles.Remove(replaceFileInMerge);
            }

            this.AddFileToMerge(fileInfo);
        }

        /// <summary>
        /// Gets the relative path of the file based on its path.
        /// </summary>
        /// <param name="mergeProjectsInfo">details of the project to merge.</param>
        /// <param name="fileInfo">file information.</param>
        /// <returns>relative path of the file.</returns>
        private string GetRelativePath(MergeProjectsInfo mergeProjectsInfo, FileInfo fileInfo)
        {
            string relativeFilePath = fileInfo.Path;

            // The template folder is tested first, then the extension folder, then the temporary
            // folder, so a path under more than one of them is made relative to the first match.
            // Replace removes every occurrence of the folder text, not just the leading one.
            if (FilePersister.IsInFolder(fileInfo.Path, mergeProjectsInfo.TemplateInfo.ProjectFolderPath))
            {
                relativeFilePath = fileInfo.Path.Replace(mergeProjectsInfo.TemplateInfo.ProjectFolderPath, string.Empty);
            }
            else if (fileInfo.Path.StartsWith(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath))
            {
                relativeFilePath = fileInfo.Path.Replace(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath, string.Empty);
            }
            else if (fileInfo.Path.StartsWith(mergeProjectsInfo.TemporaryWorkingFolder))
            {
                relativeFilePath = fileInfo.Path.Replace(mergeProjectsInfo.TemporaryWorkingFolder, string.Empty);
            }

            // Separators at either end are trimmed so that, for example, "\Screens\Main.xml" and
            // "Screens\Main.xml" compare equal.
            return relativeFilePath.Trim(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.PathSeparator, System.IO.Path.VolumeSeparatorChar);
        }
    }
}
