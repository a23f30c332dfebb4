/*
 * Checks, before a transfer, whether project and storage-table versions on a terminal agree with
 * those in the local source directory. Files are requested from the terminal through commService
 * with the configured timeout. ValidateAsync compares storage-table version sets, or project GUIDs
 * when that data is absent, and records the outcome in ProjectGuidsMatch, IsDatabaseModified and
 * ChangedTableNames for callers to read afterwards. VerifyProjectVersionsMatchAsync separately
 * compares project version info and reports progress. When a difference is found, the result falls
 * back to acceptPossibleConflicts or to the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Transfer.Communication;
using Transfer.Resources;
using Transfer.Validation.ProjectVersion;
using Transfer.Validation.StorageTable;

namespace Transfer.Validation
{
    public class TransferValidation : ITransferValidation
    {
        private const string projectVersionFileName = "project.xml";
        private const string storageTableVersionFileName = "storagetables.xml";

        private readonly int awaitResponseTimeout;
        private readonly ITerminalFileService commService;
        private readonly bool acceptPossibleConflicts;
        private readonly IProgress<TransferResult> progress;

        private readonly string sourceDir;

        /// <summary>
        /// Only ValidateAsync writes these three fields, only on some paths, and never resets them,
        /// so a later call keeps values left by an earlier one.
        /// </summary>
        private IEnumerable<string> changedTableNames;
        private bool isDatabaseModified;
        private bool projectGuidsMatch;

        public TransferValidation(ITerminalFileService commService, string sourceDir, bool acceptPossibleConflicts,
            IProgress<TransferResult> progress, int awaitResponseTimeout)
        {
            this.commService = commService;
            this.sourceDir = sourceDir;
            this.acceptPossibleConflicts = acceptPossibleConflicts;
            this.progress = progress;
            this.awaitResponseTimeout = awaitResponseTimeout;
        }

        /// <summary>
        ///     Validates both versions between target and source
        /// </summary>
        /// <param name="cancellationToken">Cancellation Token</param>
        /// <returns>An awaitable task representing if the version test OK or not</returns>
        public async Task<bool> ValidateAsync(CancellationToken cancellationToken,
            Func<Task<bool>> acceptPossibleConflictFunc)
        {
            var result = true;

            try
            {
                // The reply to this first request is later deserialized as a storage-table version
                // set when it is a file. Any other reply leads to the project-file fallback below.
                var response = await commService.GetFileAsync(StringTable.GetString(23561), awaitResponseTimeout).ConfigureAwait(false);
                // Cancellation is checked only between steps. The OperationCanceledException it
                // throws is caught below and surfaces wrapped in ValidationException.
                cancellationToken.ThrowIfCancellationRequested();

                if (!ResponseMessageIsFile(response))
                {
                    var projectResponse = await commService.GetFileAsync(StringTable.GetString(23575), awaitResponseTimeout).ConfigureAwait(false);
                    cancellationToken.ThrowIfCancellationRequested();

                    // Goes on only when the first reply carried the not-found error and the second
                    // reply is a file or also not-found. Any other error text, or a null reply,
                    // ends in failure, even if the second file arrived.
                    if (!IsResponseValueFileNotFound(response) ||
                        !ResponseMessageIsFile(projectResponse) && !IsResponseValueFileNotFound(projectResponse))
                    {
                        progress.ReportProgress(
                            TransferLibTexts.LocalizedText86 + StringTable.GetString(23595) +
                            string.Format(TransferLibTexts.LocalizedText33, commService.Name), TransferStatus.Failure);
                        result = false;
                    }
                    else if (!VerifyFileOnPc(projectResponse, sourceDir))
                    {
                        // This branch is also reached when the second file was not found, since
                        // VerifyFileOnPc then returns false, so the GUIDs count as mismatching.
                        result = acceptPossibleConflicts;
                        ProjectGuidsMatch = false;
                    }
                    else
                    {
                        ProjectGuidsMatch = true;
                        // With matching GUIDs but no table data to compare, the caller's callback
                        // decides.
                        result = await acceptPossibleConflictFunc();
                    }
                }
                else if (response != null)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    // Returns false when either version set is missing or unreadable, so those
                    // cases also fall back to acceptPossibleConflicts.
                    ProjectGuidsMatch = MatchProjectGuids(response, out var remoteTable, out var sourceTable);
                    if (ProjectGuidsMatch)
                    {
                        var changes = GetChanges(remoteTable, sourceTable).ToList();
                        // Matching versions with no changes keep the result true and leave the
                        // database flags untouched.
                        if (changes.Any())
                        {
                            IsDatabaseModified = true;
                            // Select is deferred, but it projects over the list built in this
                            // call, so later enumeration yields this call's changed names.
                            ChangedTableNames = changes.Select(e => e.Name);
                            progress.ReportProgress(
                                TransferLibTexts.LocalizedText87 + StringTable.GetString(23595) + TransferLibTexts.LocalizedText56,
                                TransferStatus.Verbose);
                            result = acceptPossibleConflicts;
                        }
                    }
                    else
                    {
                        result = acceptPossibleConflicts;
                    }
                }
                else
                {
                    progress.ReportProgress(
                        TransferLibTexts.LocalizedText86 + StringTable.GetString(23595) + TransferLibTexts.LocalizedText24,
                        TransferStatus.Failure);
                    result = false;
                }
            }
            catch (Exception e)
            {
                // Any failure, including cancellation, a missing local file or a deserialization
                // error, is rethrown as ValidationException with the original as the inner
                // exception.
                throw new ValidationException(TransferLibTexts.LocalizedText23, e);
            }
            return result;
        }

        public async Task<bool> VerifyProjectVersionsMatchAsync(CancellationToken cancellationToken)
        {
            var result = await VerifyProjectVersionMetaDataAsync(cancellationToken, sourceDir);
            return result;
        }

        /// <summary>
        /// Runs two Intersect passes over the remote tables with differently configured comparers,
        /// then merges the results while keeping each name once, with first-pass entries winning.
        /// For example, a first pass {T1} and a second pass {T1, T2} give T1 from the first pass,
        /// then T2.
        /// </summary>
        private static IEnumerable<IStorageTableVersion> GetChanges(IStorageTableVersionSet remoteTable, IStorageTableVersionSet sourceTable)
        {
            var result = new List<IStorageTableVersion>();

            var added = remoteTable.Tables.Intersect(sourceTable.Tables, new StorageTableVersionComparer(true, true, false, false, false, false)).ToArray();
            var deleted = remoteTable.Tables.Intersect(sourceTable.Tables, new StorageTableVersionComparer(false, false, true, true, false, false)).ToArray();

            result.AddRange(added);
            result.AddRange(deleted.Where(e => result.All(add => e.Name != add.Name)));

            return result;
        }

        private bool MatchProjectGuids(ITerminalResponse response, out IStorageTableVersionSet remoteTable, out IStorageTableVersionSet sourceTable)
        {
            remoteTable = TryGetRemoteStorageTable(response);
            sourceTable = TryGetSourceStorageTable();

            if (remoteTable != null && sourceTable != null)
            {
                // Two version sets that are both present are judged only by Version2; the table
                // lists are compared later in GetChanges.
                return sourceTable.Version2 == remoteTable.Version2;
            }
            return false;
        }

        private static bool VerifyFileOnPc(ITerminalResponse response, string sourcePath)
        {
            // A reply that is not a file, or has no stream, counts as a mismatch before the local
            // file is touched.
            if (response == null || response.ResponseMessageType != MessageType.TransferMemoryStreamFile)
                return false;

            if (response.FileInMemory == null)
                return false;

            var remoteGuid = GetProjectGuidFromStream(response.FileInMemory);
            Guid localGuid;

            // If the local file is missing, File.OpenRead throws, and ValidateAsync wraps that in
            // ValidationException.
            using (var stream = File.OpenRead(Path.Combine(sourcePath, StringTable.GetString(23618))))
                localGuid = GetProjectGuidFromStream(stream);

            return remoteGuid.Equals(localGuid);
        }

        private static IStorageTableVersionSet TryGetRemoteStorageTable(ITerminalResponse response)
        {
            if (response == null) return null;

            IStorageTableVersionSet result;

            try
            {
                // Copying the bytes into a fresh MemoryStream makes deserialization start at
                // offset zero, whatever the position of the received stream.
                using (var memoryStream = new MemoryStream(response.FileInMemory.ToArray()))
                {
                    result = Deserialize(memoryStream);
                }
            }
            catch (InvalidOperationException)
            {
                // XmlSerializer reports malformed content as InvalidOperationException, which
                // becomes null here; any other exception propagates.
                return null;
            }

            return result;
        }

        private IStorageTableVersionSet TryGetSourceStorageTable()
        {
            var sourcePath = Path.Combine(sourceDir, StringTable.GetString(23638));
            // A missing local file gives null, but a present file that fails to deserialize
            // throws, unlike on the remote side.
            if (!File.Exists(sourcePath))
                return null;

            using (var fileStream = File.OpenRead(sourcePath))
                return Deserialize(fileStream);
        }

        private static IStorageTableVersionSet Deserialize(Stream stream)
        {
            var formatter = new XmlSerializer(typeof(StorageTableVersions));
            var x = formatter.Deserialize(stream) as StorageTableVersions;
            return x;
        }

        private static bool ResponseMessageIsFile(ITerminalResponse response)
        {
            return response != null && response.ResponseMessageType == MessageType.TransferMemoryStreamFile;
        }

        private static bool IsResponseValueFileNotFound(ITerminalResponse response)
        {
            // Returns true only for a non-null reply whose Error equals the not-found text
            // exactly, using ordinal, case-sensitive comparison.
            if (!string.IsNullOrEmpty(response != null ? response.Error : null))
                return response.Error.Equals(StringTable.GetString(23652));

            return false;
        }

        private static Guid GetProjectGuidFromStream(Stream stream)
        {
            return ProjectVersionReader.ReadProjectVersionInfo(stream).ProjectGuid;
        }

        public IEnumerable<string> ChangedTableNames
        {
            get => changedTableNames;
            set => changedTableNames = value;
        }

        public bool ProjectGuidsMatch
        {
            get => projectGuidsMatch;
            set => projectGuidsMatch = value;
        }

        public bool IsDatabaseModified
        {
            get => isDatabaseModified;
            set => isDatabaseModified = value;
        }

        private async Task<bool> VerifyProjectVersionMetaDataAsync(CancellationToken e, string sourcePath)
        {
            try
            {
                // The local file is opened before the terminal is asked, so a missing local file
                // fails without sending a request. The same string entry names both the local and
                // the remote file.
                using (var stream = File.OpenRead(Path.Combine(sourcePath, StringTable.GetString(23669))))
                {
                    // Progress is reported as 30, 75 and then 90 percent across the request, the
                    // reply and the comparison.
                    this.progress.ReportProgressPercentage(30);

                    var fileResponse =
                        await commService.GetFileAsync(StringTable.GetString(23669), awaitResponseTimeout).ConfigureAwait(false);

                    this.progress.ReportProgressPercentage(75);

                    e.ThrowIfCancellationRequested();

                    //check if response is valid
                    if (!ResponseMessageIsFile(fileResponse))
                        return false;

                    var ourVersion = ProjectVersionReader.ReadProjectVersionInfo(stream);
                    var projectVersionInfo = ProjectVersionReader.ReadProjectVersionInfo(fileResponse.FileInMemory);

                    this.progress.ReportProgressPercentage(90);

                    // Equality here is whatever the version info type's Equals defines.
                    var result = ourVersion.Equals(projectVersionInfo);
                    return result;
                }
            }
            catch (Exception exception)
            {
                // Unlike ValidateAsync, this path reports errors and cancellation through progress
                // and returns false rather than throwing.
                progress.ReportProgress(TransferLibTexts.LocalizedText25, TransferStatus.Failure);
                progress.ReportProgress(exception);
            }

            return false;
        }
    }

    /// <summary>
    /// ValidateAsync throws this to wrap any failure that occurs during validation.
    /// </summary>
    public class ValidationException : Exception
    {
        public ValidationException()
        {
        }

        public ValidationException(string message) : base(message)
        {
        }

        public ValidationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
