/*
 * Drives the transfer of a built project to a networked panel, and also handles side tasks on the
 * panel: database backup, source upload, project start and cancel, memory-card copy, IP settings
 * and discovery. A full transfer runs four steps in order, and each step opens its own
 * DeviceClient and TerminalFileService and connects again: terminal validation reports progress
 * 2–9, storage-table validation 10–15, file-list generation 16–23 and execution 25–100. The steps
 * share instance state set through properties, chiefly ProjectPath, which GetTransferFilesAsync
 * rewrites from the terminal's target path before ExecuteTransferAsync and CopyToMemoryCardAsync
 * use it. Most failures are reported through the IProgress and turned into false or null results
 * after HandleTerminalCommunicationExceptions tries to stop the panel's communication server;
 * timeouts skip that cleanup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Transfer.Communication;
using Transfer.Project;
using Transfer.Resources;
using Transfer.Utilities;
using Transfer.Validation;
using Transfer.Validation.Transfer;
using static System.String;
using Path = System.IO.Path;

namespace Transfer
{
    /// <inheritdoc />
    public sealed class TransferService : ITransferService
    {
        #region Constants
        private const string NoPreloadedIme = "No preloaded IME";
        private const string ProjectZipFileName = "Project.zip";
        private const string ZipFileExtension = ".zip";
        #endregion

        #region Fields
        /// <summary>
        /// Supplies the file lists for GetTransferFilesAsync. It is null when the object is built
        /// with the culture-only constructor, and GetTransferFilesAsync then throws.
        /// </summary>
        private readonly IProjectOutputFileProvider _fileProvider;
        /// <summary>
        /// Backing store for ProjectPath. A null or empty value makes the getter build a default
        /// path; any other value is returned unchanged.
        /// </summary>
        private string _projectPath;
        /// <summary>
        /// Callback consulted during storage validation. It stays null until the property getter
        /// first fills in the default.
        /// </summary>
        private Func<Task<bool>> _acceptPossibleConflictingTables;
        private int _timeBetweenTerminalConnectionTries;
        private int _timeBetweenPrepareAndTransferInMilliseconds;
        private int _reconnectToPanelTimeoutInSeconds;
        private int _waitForRebootPanelTimeoutInMilliseconds;
        private int _terminalConnectionMaxTries;
        private bool _keepIfDestinationIsNewer;
        private bool _keepIfOnlyExistsOnDestination;
        private bool _acceptPossibleConflicts;
        private bool _overwriteDatabaseIfModified;
        private string _panelBrandId;
        private string _panelHardwareId;
        private string _outputPath;
        private bool _isTargetWindowsCE;
        private string _projectExecutableName;
        private bool _keyboardLayoutHasIme;
        private string _keyboardLayoutHKL;
        private string _dependentFontFile;
        private IEnumerable<string> _fontLinks;
        /// <summary>
        /// Timeout that ExecuteTransferAsync hands to CopyToMemoryCardAsync, its only use here; for
        /// that step it replaces the caller's awaitResponseTimeout.
        /// </summary>
        private readonly int _transferZipToDiskTimeoutInMs = TimeoutHelper.AwaitResponseTimeout2MinutesInMs;
        #endregion

        #region Constructors
        /// <inheritdoc />
        public TransferService(string uiCulture = null) : this(null, uiCulture)
        {
        }

        /// <inheritdoc />
        public TransferService(IProjectOutputFileProvider fileProvider, string uiCulture = null)
        {
            CultureConfig.ApplyUiCulture(uiCulture);

            // Sets the timing, retry and keep/accept defaults through the public properties. None
            // of them depend on the file provider assigned afterwards.
            InitializeMembers();

            _fileProvider = fileProvider;
        }

        /// <summary>
        /// Initializes members of this object
        /// </summary>
        private void InitializeMembers()
        {
            // One second is used between connection attempts and between reboot polls. Two seconds
            // is paused both after restarting the server and after deleting, before files are
            // sent.
            TimeBetweenTerminalConnectionTries = 1000;
            TimeBetweenPrepareAndTransferInMilliseconds = 2000;
            // The helper constant is in milliseconds and the property in seconds, so it is divided
            // by 1000 and cast. RebootAndWaitAsync compares whole elapsed seconds against the
            // result.
            ReconnectToPanelTimeoutInSeconds = (int)(TimeoutHelper.AwaitResponseTimeout10MinutesInMs / 1000);
            // Per-probe timeout passed to CheckForActiveDevice while waiting for a rebooted panel.
            WaitForRebootPanelTimeoutInMilliseconds = TimeoutHelper.AwaitResponseTimeout5SecondsInMs;
            // ConnectTerminalAsync makes at most this many attempts. Zero or less means no attempt
            // at all, so connecting then fails at once.
            TerminalConnectionMaxTries = 2;
            KeepIfDestinationIsNewer = true;
            KeepIfOnlyExistsOnDestination = true;
            // Starting as an empty string gives the ProjectPath getter's Split a string to work
            // on.
            ProjectExecutableName = Empty;
            DependentFontFile = Empty;
            AcceptPossibleConflicts = true;
            KeyboardLayoutHKL = Empty;
            PanelBrandId = Empty;
            PanelHardwareId = Empty;
        }
        #endregion

        #region Properties

        /// <inheritdoc />
        public string ProjectPath
        {
            get
            {
                // Built lazily and cached. The first read with no path set combines a string-table
                // folder with the executable name up to its first dot plus a string-table suffix;
                // for example, "Demo.App.exe" contributes "Demo".
                if (IsNullOrEmpty(_projectPath))
                {
                    // An empty executable name gives an empty first part, since Split on an empty
                    // string returns one empty element.
                    _projectPath = Path.Combine(StringTable.GetString(23821),
                        ProjectExecutableName.Split('.')[0] + StringTable.GetString(23922));
                }

                return _projectPath;
            }

            // GetTransferFilesAsync assigns the terminal-based path here, so later reads no longer
            // build the default.
            set => _projectPath = value;
        }

        /// <inheritdoc />
        public int TimeBetweenTerminalConnectionTries
        {
            get => _timeBetweenTerminalConnectionTries;
            set => _timeBetweenTerminalConnectionTries = value;
        }

        /// <inheritdoc />
        public int TimeBetweenPrepareAndTransferInMilliseconds
        {
            get => _timeBetweenPrepareAndTransferInMilliseconds;
            set => _timeBetweenPrepareAndTransferInMilliseconds = value;
        }

        /// <inheritdoc />
        public int ReconnectToPanelTimeoutInSeconds
        {
            get => _reconnectToPanelTimeoutInSeconds;
            set => _reconnectToPanelTimeoutInSeconds = value;
        }

        /// <inheritdoc />
        public int WaitForRebootPanelTimeoutInMilliseconds
        {
            get => _waitForRebootPanelTimeoutInMilliseconds;
            set => _waitForRebootPanelTimeoutInMilliseconds = value;
        }

        /// <inheritdoc />
        public int TerminalConnectionMaxTries
        {
            get => _terminalConnectionMaxTries;
            set => _terminalConnectionMaxTries = value;
        }

        /// <inheritdoc />
        public bool KeepIfDestinationIsNewer
        {
            get => _keepIfDestinationIsNewer;
            set => _keepIfDestinationIsNewer = value;
        }

        /// <inheritdoc />
        public bool KeepIfOnlyExistsOnDestination
        {
            get => _keepIfOnlyExistsOnDestination;
            set => _keepIfOnlyExistsOnDestination = value;
        }

        /// <inheritdoc />
        public bool AcceptPossibleConflicts
        {
            get => _acceptPossibleConflicts;
            set => _acceptPossibleConflicts = value;
        }

        /// <inheritdoc />
        public bool OverwriteDatabaseIfModified
        {
            get => _overwriteDatabaseIfModified;
            set => _overwriteDatabaseIfModified = value;
        }

        /// <inheritdoc />
        public string PanelBrandId
        {
            get => _panelBrandId;
            set => _panelBrandId = value;
        }

        /// <inheritdoc />
        public string PanelHardwareId
        {
            get => _panelHardwareId;
            set => _panelHardwareId = value;
        }

        /// <inheritdoc />
        public string OutputPath
        {
            get => _outputPath;
            set => _outputPath = value;
        }

        /// <inheritdoc />
        public bool IsTargetWindowsCE
        {
            get => _isTargetWindowsCE;
            set => _isTargetWindowsCE = value;
        }

        /// <inheritdoc />
        public string ProjectExecutableName
        {
            get => _projectExecutableName;
            set => _projectExecutableName = value;
        }

        /// <inheritdoc />
        public bool KeyboardLayoutHasIME
        {
            get => _keyboardLayoutHasIme;
            set => _keyboardLayoutHasIme = value;
        }

        /// <inheritdoc />
        public string KeyboardLayoutHKL
        {
            get => _keyboardLayoutHKL;
            set => _keyboardLayoutHKL = value;
        }

        /// <inheritdoc />
        public string DependentFontFile { get => _dependentFontFile; set => _dependentFontFile = value; }

        /// <inheritdoc />
        public IEnumerable<string> FontLinks { get => _fontLinks; set => _fontLinks = value; }

        /// <inheritdoc />
        public Func<Task<bool>> AcceptPossibleConflictingTables
        {
            // Falls back lazily to AcceptPossibleConflictingTablesAsync, which answers with
            // AcceptPossibleConflicts. Assigning null restores that default on the next read.
            get => _acceptPossibleConflictingTables ??
                   (_acceptPossibleConflictingTables = AcceptPossibleConflictingTablesAsync);
            set => _acceptPossibleConflictingTables = value;
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        public async Task<bool> TransferToPanelAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress, CancellationToken cancellationToken)
        {
            // Runs the full checked flow without the memory-card copy.
            return await TransferToPanelAsync(panelIp, awaitResponseTimeout, false, progress, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<bool> SilentTransferToPanelAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress, CancellationToken cancellationToken)
        {
            // Unlike the checked overload, no terminal validation runs and a failed storage
            // validation does not stop the transfer. A null validation gives false for both the
            // GUID-match and database-modified flags.
            var validation =
                await ValidateStorageTablesAsync(panelIp, awaitResponseTimeout, progress, cancellationToken);

            var projectOutputFiles =
                await GetTransferFilesAsync(panelIp, validation?.ProjectGuidsMatch ?? false,
                    validation?.IsDatabaseModified ?? false, awaitResponseTimeout, progress, cancellationToken);

            // Null means file generation failed and was handled, so no transfer is attempted.
            if (projectOutputFiles == null)
            {
                return false;
            }

            // Every item that would need confirmation is passed as kept, so ExecuteTransferAsync
            // finds no extra files to send from ItemsToConfirm.
            return await ExecuteTransferAsync(panelIp, awaitResponseTimeout, false, progress,
                cancellationToken,
                projectOutputFiles, projectOutputFiles.ItemsToConfirm.ToListOfFiles());
        }

        /// <inheritdoc />
        public async Task<bool> TransferToPanelAsync(string panelIp, int awaitResponseTimeout, bool copyToMemoryCard,
            IProgress<TransferResult> progress, CancellationToken cancellationToken)
        {
            // The steps run strictly in order, and each one ends the chain on its own failure
            // value: a non-success status, a null validation, or null output files.
            var terminalValidation =
                await ValidateTerminalAsync(panelIp, awaitResponseTimeout, progress, cancellationToken);

            if (terminalValidation.Status != TerminalValidationStatus.Success)
            {
                return false;
            }

            var validation =
                await ValidateStorageTablesAsync(panelIp, awaitResponseTimeout, progress, cancellationToken);

            if (validation == null)
            {
                return false;
            }

            var projectOutputFiles =
                await GetTransferFilesAsync(panelIp, validation.ProjectGuidsMatch, validation.IsDatabaseModified,
                    awaitResponseTimeout, progress, cancellationToken);

            if (projectOutputFiles == null)
            {
                return false;
            }

            // As in the silent overload, all confirmable items count as selected to keep.
            // copyToMemoryCard is the only extra value passed through.
            return await ExecuteTransferAsync(panelIp, awaitResponseTimeout, copyToMemoryCard, progress,
                cancellationToken,
                projectOutputFiles, projectOutputFiles.ItemsToConfirm.ToListOfFiles());
        }

        /// <inheritdoc />
        public async Task<TerminalValidationResult> ValidateTerminalAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress, CancellationToken cancellationToken)
        {
            // A fresh command client is created for this call. It receives Empty where
            // ExecuteTransferAsync and UploadProjectSourcesAsync pass the dependent font file.
            using (ITerminalCommandService commandService =
                new DeviceClient(panelIp, progress, awaitResponseTimeout, Empty))
            {
                try
                {
                    ReportExtensions.ReportProgressPercentage(progress, 2);
                    ITerminalFileService fileService = new TerminalFileService(panelIp, progress);

                    // checkProjectNameSupport is false, so ConnectTerminalAsync only starts the
                    // communication server and verifies the link.
                    await ConnectTerminalAsync(commandService, fileService, progress, cancellationToken, false)
                        .ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();
                    ReportExtensions.ReportProgressPercentage(progress, 4);
                    ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText39,
                        TransferStatus.Verbose);

                    var terminalInfo = await fileService.GetTerminalInfoAsync(awaitResponseTimeout)
                        .ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    ReportExtensions.ReportProgressPercentage(progress, 5);

                    ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText70,
                        TransferStatus.Verbose);
                    ReportExtensions.ReportProgressPercentage(progress, 6);

                    // The decision is left to TerminalValidator, which uses the brand, hardware id
                    // and Windows CE flag configured on this service.
                    var result = TerminalValidator.ValidateTerminal(terminalInfo, PanelBrandId,
                        PanelHardwareId, IsTargetWindowsCE, progress);

                    ReportExtensions.ReportProgressPercentage(progress, 9);

                    // Both failure and success are reported through progress. The result is
                    // returned either way, and the caller decides whether to continue.
                    if (result.Status != TerminalValidationStatus.Success)
                    {
                        ReportExtensions.ReportProgress(progress,
                            Format(TransferLibTexts.LocalizedText80, result.Reason),
                            TransferStatus.Failure);
                    }
                    else
                    {
                        ReportExtensions.ReportProgress(progress,
                            Format(TransferLibTexts.LocalizedText81, fileService.Name),
                            TransferStatus.Success);
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    // With sendStop false, anything but a timeout only stops the communication
                    // server and reports the exception. The boolean it returns is not used here.
                    HandleTerminalCommunicationExceptions(ex, progress, commandService, cancellationToken, false);
                }

                // Reached only after an exception, so the status is Exception whatever the cause,
                // cancellation included.
                return new
                    TerminalValidationResult(TerminalValidationStatus.Exception, StringTable.GetString(23727));
            }
        }

        /// <inheritdoc />
        public async Task<ITransferValidation> ValidateStorageTablesAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress, CancellationToken cancellationToken)
        {
            using (ITerminalCommandService commandService =
                new DeviceClient(panelIp, progress, awaitResponseTimeout, Empty))
            {
                try
                {
                    ReportExtensions.ReportProgressPercentage(progress, 10);

                    ITerminalFileService fileService = new TerminalFileService(panelIp, progress);

                    await ConnectTerminalAsync(commandService, fileService, progress, cancellationToken,
                        false).ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    ReportExtensions.ReportProgressPercentage(progress, 12);

                    // The validator is built over this connection's file service and is itself the
                    // returned ITransferValidation. The transfer methods read ProjectGuidsMatch
                    // and IsDatabaseModified from it.
                    var validator = new TransferValidation(fileService, OutputPath, AcceptPossibleConflicts, progress,
                        awaitResponseTimeout);

                    // The callback is read through its property, so an unset callback becomes the
                    // default that answers with AcceptPossibleConflicts.
                    var result = await validator.ValidateAsync(cancellationToken, AcceptPossibleConflictingTables)
                        .ConfigureAwait(false);

                    ReportExtensions.ReportProgressPercentage(progress, 14);

                    ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText70,
                        TransferStatus.Verbose);

                    ReportExtensions.ReportProgressPercentage(progress, 15);

                    // A failed validation is thrown rather than returned so that it goes through
                    // the shared catch: the server is stopped, the message is reported and null is
                    // returned.
                    if (!result)
                    {
                        throw new ValidationException(TransferLibTexts.LocalizedText37);
                    }

                    ReportExtensions.ReportProgress(progress,
                        Format(TransferLibTexts.LocalizedText38, fileService.Name),
                        TransferStatus.Success);

                    return validator;
                }
                catch (Exception ex)
                {
                    HandleTerminalCommunicationExceptions(ex, progress, commandService, cancellationToken, false);

                    return null;
                }
            }
        }

        /// <inheritdoc />
        public async Task<ProjectOutputFiles> GetTransferFilesAsync(string panelIp, bool projectGuidsMatch,
            bool isDatabaseModified, int awaitResponseTimeout, IProgress<TransferResult> progress,
            CancellationToken cancellationToken)
        {
            using (ITerminalCommandService commandService =
                new DeviceClient(panelIp, progress, awaitResponseTimeout, Empty))
            {
                // This check sits before the try, so a missing provider escapes to the caller as
                // FileProvisioningException instead of becoming null. The transfer overloads do
                // not catch it either.
                if (_fileProvider == null)
                {
                    throw new FileProvisioningException(Format(TransferLibTexts.LocalizedText43,
                        StringTable.GetString(23746)));
                }

                ReportExtensions.ReportProgressPercentage(progress, 16);

                // The provider reports into the same progress object as this step.
                _fileProvider.AttachProgress(progress);

                try
                {
                    ITerminalFileService fileService = new TerminalFileService(panelIp, progress);

                    await ConnectTerminalAsync(commandService, fileService, progress, cancellationToken,
                        false).ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    ReportExtensions.ReportProgressPercentage(progress, 18);

                    var terminalInfo = await fileService.GetTerminalInfoAsync(awaitResponseTimeout)
                        .ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    ReportExtensions.ReportProgressPercentage(progress, 19);

                    ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText70,
                        TransferStatus.Verbose);

                    ReportExtensions.ReportProgressPercentage(progress, 20);

                    // ProjectPath becomes the terminal's target path joined with the executable's
                    // file name. An executable name with folders contributes only its last
                    // segment, since Path.GetFileName drops the directory part.
                    ProjectPath = Path.Combine(terminalInfo.TargetPath, Path.GetFileName(ProjectExecutableName));

                    // Settings are copied onto the shared provider just before generation. Later
                    // changes to this service reach the provider only on the next call.
                    _fileProvider.OutputPath = OutputPath;
                    _fileProvider.KeepIfDestinationIsNewer = KeepIfDestinationIsNewer;
                    _fileProvider.KeepIfOnlyExistsOnDestination = KeepIfOnlyExistsOnDestination;
                    _fileProvider.OverwriteDatabaseIfModified = OverwriteDatabaseIfModified;
                    _fileProvider.ProjectPath = ProjectPath;
                    _fileProvider.AcceptPossibleConflicts = AcceptPossibleConflicts;

                    // The two flags come from storage validation. In the silent flow, when that
                    // validation failed, both are false.
                    var outputFiles = _fileProvider.GenerateFilePaths(terminalInfo, projectGuidsMatch,
                        isDatabaseModified);

                    cancellationToken.ThrowIfCancellationRequested();
                    ReportExtensions.ReportProgressPercentage(progress, 23);

                    return outputFiles;
                }
                catch (Exception ex)
                {
                    HandleTerminalCommunicationExceptions(ex, progress, commandService, cancellationToken, false);

                    return null;
                }
            }
        }

        /// <inheritdoc />
        public async Task<bool> ExecuteTransferAsync(string panelIp, int awaitResponseTimeout, bool copyToMemoryCard,
            IProgress<TransferResult> progress, CancellationToken cancellationToken,
            ProjectOutputFiles projectOutputFiles, List<string> selectedFilesToKeep = null)
        {
            // This client gets the dependent font file, whereas the validation steps pass Empty.
            using (ITerminalCommandService commandService = new DeviceClient(panelIp, progress, awaitResponseTimeout,
                _dependentFontFile))
            {
                // A null selection means the user keeps nothing, so every item awaiting
                // confirmation is sent.
                selectedFilesToKeep = selectedFilesToKeep ?? new List<string>();

                ITerminalFileService fileService = new TerminalFileService(panelIp, progress);

                try
                {
                    // The default checkProjectNameSupport of true also runs the name-support check
                    // and puts the panel into the transfer state before the server starts.
                    await ConnectTerminalAsync(commandService, fileService, progress, cancellationToken)
                        .ConfigureAwait(false);

                    cancellationToken.ThrowIfCancellationRequested();

                    ReportExtensions.ReportProgressPercentage(progress, 25);

                    var terminalInfoSubset = await fileService.GetTerminalInfoAsync(awaitResponseTimeout)
                        .ConfigureAwait(false);

                    // Collects the items that needed confirmation but were not chosen to keep,
                    // compared case-insensitively; they are added to the files sent. For example,
                    // ItemsToConfirm a, b, c with a selection of "B" leaves a and c to send.
                    var extraFilesToKeep =
                        projectOutputFiles
                            .ItemsToConfirm.ToListOfFiles().Except(selectedFilesToKeep,
                                StringComparer.InvariantCultureIgnoreCase)
                            .ToList();

                    // The reported counts add the extra files to FilesToSend and the user's
                    // selection to FilesToKeep.
                    ReportExtensions.ReportProgress(progress, Format(TransferLibTexts.LocalizedText35,
                            projectOutputFiles.FilesToSend.Count + extraFilesToKeep.Count),
                        TransferStatus.Verbose);

                    ReportExtensions.ReportProgress(progress, Format(TransferLibTexts.LocalizedText34,
                            projectOutputFiles.FilesToKeep.Count + selectedFilesToKeep.Count),
                        TransferStatus.Verbose);

                    ReportExtensions.ReportProgress(progress, Format(TransferLibTexts.LocalizedText07,
                            projectOutputFiles.CabsToInstall.Count),
                        TransferStatus.Verbose);

                    ReportExtensions.ReportProgress(progress, Format(TransferLibTexts.LocalizedText08,
                            projectOutputFiles.CabsToUninstall.Count),
                        TransferStatus.Verbose);

                    const int initialProgress = 26;
                    ReportExtensions.ReportProgressPercentage(progress, initialProgress);

                    // A reboot follows the transfer when the panel's active input method does not
                    // fit the project's keyboard layout or any cab must be uninstalled. The same
                    // flag also shifts the progress split.
                    var hasConflicts = !IsKeyboardLayoutActive(terminalInfoSubset) ||
                                       projectOutputFiles.CabsToUninstall.Any();

                    // The transfer end point depends on the case: 98 plain, 58 with a reboot, 68
                    // with a card copy, 48 with both. This leaves room for the later steps.
                    var transferProgressPercentage = GetTransferProgressPercentage(copyToMemoryCard, hasConflicts);

                    // Task.Wait(cancellationToken) blocks this thread. On cancellation it only
                    // stops waiting, throwing OperationCanceledException into the catch below.
                    commandService.StopCommunicationServerOnTargetAsync()
                        .Wait(cancellationToken);

                    await Task.Delay(TimeBetweenPrepareAndTransferInMilliseconds, cancellationToken)
                        .ConfigureAwait(false);

                    commandService.StartCommunicationServerOnTargetAsync()
                        .Wait(cancellationToken);

                    // The kept set is the provider's list plus the user's selection as a
                    // case-insensitive union. It goes to DeleteFilesAsync with the cabs to
                    // uninstall, the HKL and the font links; this call takes no cancellation
                    // token.
                    await fileService.DeleteFilesAsync(
                            projectOutputFiles.FilesToKeep.Union(selectedFilesToKeep,
                                StringComparer.InvariantCultureIgnoreCase),
                            projectOutputFiles.CabsToUninstall, terminalInfoSubset, KeyboardLayoutHKL, FontLinks,
                            awaitResponseTimeout)
                        .ConfigureAwait(false);

                    // A second pause of the same length separates this step from the file copy.
                    await Task.Delay(TimeBetweenPrepareAndTransferInMilliseconds, cancellationToken)
                        .ConfigureAwait(false);

                    // The file copy starts 20 percent of the way into its band, using integer
                    // arithmetic. With an end of 98 it starts at 26 + 72*20/100 = 40; with 58 at
                    // 26 + 32*20/100 = 32; with 48 at 30; and with 68 at 34.
                    var transferStartPercentage = initialProgress +
                                                  (transferProgressPercentage - initialProgress) * 20 / 100;

                    ReportExtensions.ReportProgressPercentage(progress, transferStartPercentage);

                    // The files sent are FilesToSend plus the unselected confirmation items,
                    // de-duplicated case-insensitively. The call also receives the start and end
                    // percentages computed above.
                    await fileService.TransferFilesAsync(
                            projectOutputFiles.FilesToSend.Union(extraFilesToKeep,
                                StringComparer.InvariantCultureIgnoreCase),
                            terminalInfoSubset, awaitResponseTimeout, cancellationToken, transferStartPercentage,
                            transferProgressPercentage)
                        .ConfigureAwait(false);

                    ReportExtensions.ReportProgressPercentage(progress, transferProgressPercentage);

                    if (copyToMemoryCard)
                    {
                        // A failed copy throws TerminalCommunicationException, which the catch
                        // below handles with sendStop true.
                        await CopyToMemoryCardAsync(panelIp, _transferZipToDiskTimeoutInMs, progress)
                            .ConfigureAwait(false);

                        // After the copy the bar moves to 68 when a reboot follows (48, 68, 100)
                        // or to 98 otherwise (68, 98, 100).
                        ReportExtensions.ReportProgressPercentage(progress, hasConflicts ? 68 : 98);
                    }

                    // ReconnectToPanelAsync reboots the panel and waits for it. If the panel does
                    // not come back in time, it throws and the project is not started here.
                    if (hasConflicts)
                    {
                        await ReconnectToPanelAsync(commandService, progress)
                            .ConfigureAwait(false);
                    }

                    // The project is started from ProjectPath, as set by GetTransferFilesAsync or
                    // by the getter's default.
                    await StopServerAndStartProjectAsync(commandService, ProjectPath, progress)
                        .ConfigureAwait(false);

                    ReportExtensions.ReportProgressPercentage(progress, 100);

                    return true;
                }
                catch (Exception ex)
                {
                    // The handler returns false on every path. With sendStop true, unless the
                    // failure is a timeout, it also tries to stop the server and start the project
                    // with no path.
                    return HandleTerminalCommunicationExceptions(ex, progress, commandService, cancellationToken);
                }
            }
        }

        /// <inheritdoc />
        public async Task<bool> CancelTransferAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress)
        {
            using (ITerminalCommandService communicationService =
                new DeviceClient(panelIp, progress, awaitResponseTimeout, Empty))
            {
                try
                {
                    // A null path makes TrySendProjectExePathToStartPanelAsync post a verbose note
                    // and send the start command with no path.
                    await StopServerAndStartProjectAsync(communicationService, null, progress);

                    return true;
                }
                catch (Exception ex)
                {
                    // Any stop or start failure arrives here already wrapped as
                    // TerminalCommunicationException; it is reported and gives false.
                    ReportExtensions.ReportProgress(progress, ex);
                    return false;
                }
            }
        }

        /// <inheritdoc />
        public async Task<ITerminalInfo[]> RequestConnectedTerminalsAsync(
            Action<ITerminalInfo> relayTerminalInfo, CancellationToken cancellationToken,
            IProgress<TransferResult> progress,
            int awaitResponseTimeout)
        {
            var rawTerminalInfoListFromReply = new List<ITerminalInfo>();
            // Each reply is relayed to the optional caller callback first and then stored, so the
            // returned array keeps arrival order.
            Action<ITerminalInfo> internalTerminalInfo = terminalInfo =>
            {
                relayTerminalInfo?.Invoke(terminalInfo);
                rawTerminalInfoListFromReply.Add(terminalInfo);
            };

            // The request goes to a string-table address. The array is built only after the
            // request task completes.
            using (var communicationService =
                new DeviceClient(StringTable.GetString(23692), progress, awaitResponseTimeout, Empty))
            {
                await communicationService.RequestConnectedTerminalsAsync(internalTerminalInfo, cancellationToken,
                    IsTargetWindowsCE);
            }

            return rawTerminalInfoListFromReply.ToArray();
        }

        /// <inheritdoc />
        public async Task<ITerminalInfo[]> RequestConnectedTerminalsAsync(
            int awaitResponseTimeout,
            IProgress<TransferResult> progress,
            CancellationToken cancellationToken)
        {
            // Collects the replies without a per-reply callback.
            return await RequestConnectedTerminalsAsync(null, cancellationToken, progress,
                awaitResponseTimeout);
        }

        /// <inheritdoc />
        public static async Task RequestConectedTerminalsAsync(Action<ITerminalInfo> onTerminalInfoReply,
            CancellationToken cancellationToken,
            IProgress<TransferResult> progress, int responseTimeout, bool isTargetWinCE)
        {
            // Unlike the instance overloads, this uses another string-table address, keeps no list
            // and takes the CE flag as an argument. Results reach the caller only through
            // onTerminalInfoReply.
            using (var communicationService =
                new DeviceClient(StringTable.GetString(23798), progress, responseTimeout, Empty))
            {
                await communicationService.RequestConnectedTerminalsAsync(onTerminalInfoReply, cancellationToken,
                    isTargetWinCE);
            }
        }

        /// <inheritdoc />
        public async Task<VerifyProjectVersionsResult> VerifyProjectVersionsMatchAsync(string panelIp,
            IProgress<TransferResult> progress, CancellationToken cancellationToken, int awaitResponseTimeout)
        {
            using (ITerminalCommandService communicationService =
                new DeviceClient(panelIp, progress, awaitResponseTimeout, Empty))
            {
                try
                {
                    // This check skips ConnectTerminalAsync: it starts the server once, with no
                    // retry or link verification, and stops it again before returning.
                    ReportExtensions.ReportProgressPercentage(progress, 0);
                    await communicationService.StartCommunicationServerOnTargetAsync();

                    ReportExtensions.ReportProgressPercentage(progress, 8);
                    var validator = new TransferValidation(new TerminalFileService(panelIp, progress), OutputPath,
                        AcceptPossibleConflicts, progress,
                        awaitResponseTimeout);

                    ReportExtensions.ReportProgressPercentage(progress, 20);

                    var result =
                        await validator.VerifyProjectVersionsMatchAsync(cancellationToken);

                    ReportExtensions.ReportProgressPercentage(progress, 98);
                    await communicationService.StopCommunicationServerOnTargetAsync();

                    ReportExtensions.ReportProgressPercentage(progress, 100);

                    return result ? VerifyProjectVersionsResult.Match : VerifyProjectVersionsResult.DoesNotMatch;
                }
                catch (Exception ex)
                {
                    HandleTerminalCommunicationExceptions(ex, progress, communicationService, cancellationToken, false);

                    // TimedOut is chosen by the exception's own type; any other exception gives
                    // DoesNotMatch.
                    return ex is TimeoutException
                        ? VerifyProjectVersionsResult.TimedOut
                        : VerifyProjectVersionsResult.DoesNotMatch;
                }
            }
        }

        /// <inheritdoc />
        public async Task<bool> BackupDatabaseAsync(string dbName, string destFilePathFromUser, string panelIp,
            IProgress<TransferResult> progress, CancellationToken cancellationToken, int awaitResponseTimeout)
        {
            // The file service is created before the try. The command client is disposed before
            // true is returned.
            ITerminalFileService fileService = new TerminalFileService(panelIp, progress);

            try
            {
                // An empty database name fails before any connection is made.
                if (IsNullOrEmpty(dbName))
                {
                    ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText18,
                        TransferStatus.Failure);
                    return false;
                }

                using (ITerminalCommandService commandService =
                    new DeviceClient(panelIp, progress, awaitResponseTimeout, Empty))
                {
                    ReportExtensions.ReportProgressPercentage(progress, 1);

                    // After this connection, each normal exit sends StartProjectOnTargetAsync with
                    // an empty path and false. An exception skips that and is only reported.
                    await ConnectTerminalAsync(commandService, fileService, progress, cancellationToken)
                        .ConfigureAwait(false);

                    // The text file's content, or null when it could not be read, becomes the
                    // session argument of GetFileAsync.
                    var session = await ReadTextFileAsync(awaitResponseTimeout, fileService, progress);

                    var response = await fileService.GetFileAsync(dbName, awaitResponseTimeout, session);

                    ReportExtensions.ReportProgressPercentage(progress, 5);

                    // No response means there is nothing to save, so the project is restarted and
                    // false is returned.
                    if (response == null)
                    {
                        await commandService.StartProjectOnTargetAsync(Empty, false);
                        return false;
                    }

                    ReportExtensions.ReportProgressPercentage(progress, 10);

                    if (IsNullOrEmpty(destFilePathFromUser))
                    {
                        ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText19,
                            TransferStatus.Failure);
                        await commandService.StartProjectOnTargetAsync(Empty, false);
                        return false;
                    }

                    // The file is saved as destFilePathFromUser joined with dbName.
                    // FileMode.Create replaces an existing file of that name.
                    using (var outputFile = new FileStream(Path.Combine(destFilePathFromUser, dbName),
                        FileMode.Create, FileAccess.Write))
                    {
                        // The response's memory stream is disposed once it has been written.
                        using (var memoryStreamResponse = response.FileInMemory)
                        {
                            memoryStreamResponse.WriteTo(outputFile);
                        }

                        ReportExtensions.ReportProgressPercentage(progress, 20);
                    }

                    await commandService.StartProjectOnTargetAsync(Empty, false);
                }

                return true;
            }
            catch (Exception ex)
            {
                ReportExtensions.ReportProgress(progress, ex);
                return false;
            }
        }

        /// <inheritdoc />
        public async Task<string> UploadProjectSourcesAsync(string destinationFolderPath, string targetIpAddress,
            IProgress<TransferResult> progress, CancellationToken cancellationToken, int timeout, string projectName)
        {
            // Folder-creation problems are reported inside the helper and end the upload with null
            // before any contact with the panel.
            if (!CreateDirectoryIfDoesNotExists(destinationFolderPath, progress))
            {
                return null;
            }

            ReportExtensions.ReportProgressPercentage(progress, 1);

            try
            {
                ITerminalFileService fileService = new TerminalFileService(targetIpAddress, progress);
                // The local target is the destination folder plus the project name and a
                // string-table suffix.
                var requestedFile = Path.Combine(destinationFolderPath,
                    projectName + StringTable.GetString(23680));

                // A short-lived client sets time and font and starts the server. It is disposed
                // before the download.
                using (ITerminalCommandService commandService = new DeviceClient(targetIpAddress, progress, timeout,
                    _dependentFontFile))
                {
                    await commandService.SetTargetTimeAndFontForTransferAsync();

                    await commandService.StartCommunicationServerOnTargetAsync();
                }

                cancellationToken.ThrowIfCancellationRequested();
                ReportExtensions.ReportProgressPercentage(progress, 5);

                // The file is requested by a string-table name with no session. A second client
                // then stops the server whether or not a response came.
                var terminalResponse = await fileService.GetFileAsync(StringTable.GetString(23707), timeout, null);

                using (ITerminalCommandService commandService =
                    new DeviceClient(targetIpAddress, progress, timeout, Empty))
                {
                    await commandService.StopCommunicationServerOnTargetAsync();
                }

                // A null response returns null without a message from this method.
                if (terminalResponse == null)
                {
                    return null;
                }

                cancellationToken.ThrowIfCancellationRequested();
                ReportExtensions.ReportProgressPercentage(progress, 10);

                using (var outputFile = new FileStream(requestedFile, FileMode.Create, FileAccess.Write))
                {
                    var fileInMemory = terminalResponse.FileInMemory;

                    if (fileInMemory == null)
                    {
                        ReportExtensions.ReportProgress(progress,
                            Format(TransferLibTexts.LocalizedText32, StringTable.GetString(23707)),
                            TransferStatus.Failure);

                        return null;
                    }

                    // fileInMemory is written and then disposed explicitly, not through a using
                    // block.
                    fileInMemory.WriteTo(outputFile);
                    fileInMemory.Dispose();
                    ReportExtensions.ReportProgressPercentage(progress, 100);
                    ReportExtensions.ReportProgress(progress,
                        Format(TransferLibTexts.LocalizedText51, requestedFile), TransferStatus.Success);
                }

                // The full local path is the success result; every handled failure returns null.
                return requestedFile;
            }
            catch (Exception e)
            {
                // Exceptions, cancellation included, are reported and turned into null.
                ReportExtensions.ReportProgress(progress, e);
                return null;
            }
        }

        /// <inheritdoc />
        public async Task StartProjectAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress)
        {
            try
            {
                using (ITerminalCommandService commandService =
                    new DeviceClient(panelIp, progress, awaitResponseTimeout, Empty))
                {
                    // Uses ProjectPath, so the path set by the last GetTransferFilesAsync, or the
                    // getter's default, is started.
                    await StopServerAndStartProjectAsync(commandService, ProjectPath, progress)
                        .ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                // Unlike most operations here, the failure is reported and also rethrown to the
                // caller.
                ReportExtensions.ReportProgress(progress, e);
                throw;
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// The panel's modules service: no panel command for it is named, so there is none (null).
        /// </summary>
        public Task<ITransferModules> GetModulesService(string panelIp)
        {
            return null;
        }

        public async Task CopyToMemoryCardAsync(string panelIp, int awaitResponseTimeout,
            IProgress<TransferResult> progress)
        {
            TransferStatus status;

            try
            {
                using (ITerminalCommandService commandService =
                    new DeviceClient(panelIp, progress, awaitResponseTimeout, Empty))
                {
                    // Copies the project at ProjectPath, passing the same name-support flag used
                    // when starting the project. Only a Success status returns normally.
                    var result = await commandService.SendCopyProjectToMemoryCard(ProjectPath,
                            IsProjectNameSupported())
                        .ConfigureAwait(false);

                    if (result.Status == TransferStatus.Success)
                    {
                        return;
                    }

                    // A non-success status is kept and thrown after the using block, outside the
                    // try, so it is neither reported nor wrapped a second time.
                    status = result.Status;
                }
            }
            catch (Exception ex)
            {
                // Communication errors are reported, then rethrown wrapped with the copy-failed
                // text as the message.
                ReportExtensions.ReportProgress(progress, ex);
                throw new TerminalCommunicationException(TransferLibTexts.LocalizedText21, ex);
            }

            // The message is formatted from a string-table template with both failure texts and
            // the returned status.
            throw new TerminalCommunicationException(Format(StringTable.GetString(23843),
                TransferLibTexts.LocalizedText21, TransferLibTexts.LocalizedText68, status));
        }

        /// <inheritdoc />
        public async Task SetTerminalIpSettings(string ipAddress, ITerminalInfo terminal, int awaitResponseTimeout,
            IProgress<TransferResult> progress)
        {
            using (var commandService =
                new DeviceClient(ipAddress, progress, awaitResponseTimeout, Empty))
            {
                // There is no catch here, so failures propagate to the caller unreported.
                await commandService.SendIpSettingsAsync(terminal);
            }
        }

        /// <inheritdoc />
        public async Task<string> GetTransferLock(
            string ipAddress,
            int awaitResponseTimeout, IProgress<TransferResult> progress)
        {
            // Returns the file's text, or an empty string when the file is missing or cannot be
            // read; each of those cases only posts a verbose message.
            ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText31,
                TransferStatus.Verbose);

            ITerminalFileService fileService = new TerminalFileService(
                ipAddress,
                progress);

            var session = Empty;

            try
            {
                // The file is requested by a string-table name with no session.
                var response
                    = await fileService.GetFileAsync(StringTable.GetString(23783), awaitResponseTimeout, null);

                if (response != null)
                {
                    using (var reader
                        = new StreamReader(response.FileInMemory))
                    {
                        session = await reader.ReadToEndAsync();
                    }
                }
                else
                {
                    ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText26,
                        TransferStatus.Verbose);
                }
            }
            catch (Exception)
            {
                ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText26,
                    TransferStatus.Verbose);
            }

            return session;
        }
        #endregion

        #region  Utility Methods
        /// <summary>
        /// Creates a directory if the path provided doesn't exists.
        /// </summary>
        /// <param name="destinationFolderPath">Path to the directory to create</param>
        /// <param name="progress">The <see cref="IProgress{TransferResult}"/> to report progress to.</param>
        /// <returns>True, if able to create directory; False otherwise.</returns>
        private static bool CreateDirectoryIfDoesNotExists(string destinationFolderPath,
            IProgress<TransferResult> progress)
        {
            // An existing folder is accepted as is. Only the three caught exception types turn
            // into false; any other propagates.
            if (!Directory.Exists(destinationFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(destinationFolderPath);
                }
                catch (DirectoryNotFoundException ex)
                {
                    ReportExtensions.ReportProgress(progress, ex);
                    return false;
                }
                catch (IOException ex)
                {
                    ReportExtensions.ReportProgress(progress, ex);
                    return false;
                }
                catch (UnauthorizedAccessException ex)
                {
                    ReportExtensions.ReportProgress(progress, ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if the <see cref="Exception"/> is a <see cref="TimeoutException"/> or was caused by a <see cref="TimeoutException"/>.
        /// </summary>
        /// <param name="e">The <see cref="Exception"/> to check.</param>
        /// <returns>True - if the <see cref="Exception"/> is caused by a <see cref="TimeoutException"/>; False otherwise.</returns>
        private static bool IsTimeoutException(Exception e)
        {
            // Walks the InnerException chain, so a TimeoutException wrapped by
            // ConnectTerminalAsync or StopServerAndStartProjectAsync is still found. For an
            // AggregateException, InnerException follows only its first inner exception.
            while (e != null)
            {
                if (e is TimeoutException)
                {
                    return true;
                }

                e = e.InnerException;
            }

            return false;
        }

        /// <summary>
        /// Determines the percentage point for the file transfer completion based on
        /// the target device and if a storage table update is needed.
        /// </summary>
        /// <param name="copyToMemoryCard">Indicates if the zipped up project needs to be copied to the memory card.</param>
        /// <param name="hasConflicts">Indicates if there are possible transfer conflicts.</param>
        /// <returns>The percentage point for the transfer completion.</returns>
        private static int GetTransferProgressPercentage(bool copyToMemoryCard, bool hasConflicts)
        {
            // 98 covers the plain case. The three branches below each match one of the other
            // combinations, and they never overlap.
            var transferWrapUpPercentage = 98;

            if (copyToMemoryCard && hasConflicts)
            {
                // Card and reboot: the transfer ends at 48, the copy brings 68, and reboot and
                // start bring 100.
                transferWrapUpPercentage = 48;
            }

            if (copyToMemoryCard && !hasConflicts)
            {
                // Card only: the transfer ends at 68 and the copy brings 98.
                transferWrapUpPercentage = 68;
            }

            if (!copyToMemoryCard && hasConflicts)
            {
                // Reboot only: the transfer ends at 58, then reboot and start bring 100.
                transferWrapUpPercentage = 58;
            }

            return transferWrapUpPercentage;
        }

        /// <inheritdoc />
        public ITerminalProxy CreateTerminalProxy(string ip, IProgress<TransferResult> progress,
            int awaitResponseTimeout)
        {
            return new TerminalProxy(ip, progress, awaitResponseTimeout);
        }

        /// <summary>
        /// User should be prompted to confirm or reject use of file that doesn't match installed GUID (generally customized projects)
        /// </summary>
        /// <returns><value>true</value> if the user chooses to keep unmatched GUID files</returns>
        private Task<bool> AcceptPossibleConflictingTablesAsync()
        {
            // Runs the synchronous answer on the thread pool so that it fits the Func<Task<bool>>
            // callback shape.
            return Task.Run(AcceptPossibleConflictingTablesResponse);
        }

        /// <summary>
        /// Gets the response if the interface doesn't want to handle possible conflict messages
        /// </summary>
        /// <returns>The value of <see cref="AcceptPossibleConflicts"/>.</returns>
        private bool AcceptPossibleConflictingTablesResponse()
        {
            return AcceptPossibleConflicts;
        }

        /// <summary>
        /// Checks if the project name to be used for the executable is supported.
        /// </summary>
        /// <returns>True, if the target is not Windows CE or the project executable name contains non-ASCII characters; False otherwise.</returns>
        private bool IsProjectNameSupported()
        {
            // Non-CE targets are always supported. On Windows CE the answer is true only for a
            // non-empty name with a character above 127; for example, "Projé.exe" (é is 233) gives
            // true and "Proj.exe" gives false.
            bool isPanelWinCE = IsTargetWindowsCE;

            if (!isPanelWinCE)
            {
                return true;
            }

            return !IsNullOrEmpty(ProjectExecutableName) && ProjectExecutableName.ToCharArray().Any(c => c > 127);
        }

        /// <summary>
        /// Checks if the keyboard layout of the project matches the input method active on the terminal.
        /// </summary>
        /// <param name="terminalInfo">Information retrieved from the terminal.</param>
        /// <returns>True, if no conflicting input method is active; False otherwise.</returns>
        private bool IsKeyboardLayoutActive(ITerminalInfoSubset terminalInfo)
        {
            // No active input method on the panel means there is nothing to conflict with.
            if (IsNullOrEmpty(terminalInfo.ActiveIme))
            {
                return true;
            }

            // When the project's layout has no IME, a panel reporting this string-table entry also
            // counts as matching.
            if (!KeyboardLayoutHasIME && terminalInfo.ActiveIme == StringTable.GetString(23830))
            {
                return true;
            }

            // Otherwise the panel's method must equal KeyboardLayoutHKL ignoring case, so "abc"
            // matches "ABC". Because an empty ActiveIme returned above, an empty or null HKL never
            // matches here.
            return string.Compare(KeyboardLayoutHKL, terminalInfo.ActiveIme, StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Attempts to send the Start Project command to Panel.
        /// </summary>
        /// <param name="commandService"></param>
        /// <param name="projectExePath">Path to executable of the project</param>
        /// <param name="progress"></param>
        /// <returns>The result of the Start Project command.</returns>
        private Task<TransferResult> TrySendProjectExePathToStartPanelAsync(ITerminalCommandService commandService,
            string projectExePath, IProgress<TransferResult> progress)
        {
            // An empty path is only reported as verbose; the start command is still sent.
            if (IsNullOrEmpty(projectExePath))
            {
                ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText49 +
                                                          StringTable.GetString(23832) +
                                                          TransferLibTexts.LocalizedText65,
                    TransferStatus.Verbose);
            }

            return commandService.StartProjectOnTargetAsync(projectExePath, IsProjectNameSupported());
        }

        private bool HandleTerminalCommunicationExceptions(Exception ex, IProgress<TransferResult> progress,
            ITerminalCommandService commandService, CancellationToken cancellationToken, bool sendStop = true)
        {
            // Timeouts are found anywhere in the inner-exception chain and return false at once,
            // with no stop command and no progress report.
            var treatAsTimeout = IsTimeoutException(ex);
            // The caller's sendStop argument decides whether the server is stopped and the
            // project restarted, or only the communication server is stopped.

            if (treatAsTimeout)
            {
                return false;
            }

            try
            {
                if (sendStop)
                {
                    // Waiting with the caller's token means a cancelled token ends the wait with
                    // OperationCanceledException, which the catch reports in place of ex.
                    StopServerAndStartProjectAsync(commandService, null, progress).Wait(cancellationToken);
                }
                else
                {
                    commandService.StopCommunicationServerOnTargetAsync().Wait(cancellationToken);
                }

                // The original exception is reported only after the cleanup succeeds; a cleanup
                // failure is reported instead.
                ReportExtensions.ReportProgress(progress, ex);
            }
            catch (Exception stopMessageEx)
            {
                ReportExtensions.ReportProgress(progress, stopMessageEx);
            }

            // Every path returns false, so callers that pass this value on report a failed
            // operation.
            return false;
        }

        /// <summary>
        /// Reads the text file kept on the terminal.
        /// </summary>
        /// <param name="awaitResponseTimeout">Timeout value for waiting for the response message.</param>
        /// <param name="fileService">The service used to get the file from the panel.</param>
        /// <param name="progress"><see cref="IProgress{TransferResult}"/> object for progress updates.</param>
        /// <returns>The content of the file, or null if it could not be read.</returns>
        private static async Task<string> ReadTextFileAsync(int awaitResponseTimeout,
            ITerminalFileService fileService, IProgress<TransferResult> progress)
        {
            // Null is returned for a missing response or any exception, each with a verbose
            // message, so BackupDatabaseAsync goes on with a null session.
            string content = null;

            try
            {
                var response = await fileService.GetFileAsync(StringTable.GetString(23863), awaitResponseTimeout,
                    null);

                if (response != null)
                {
                    using (var reader = new StreamReader(response.FileInMemory))
                    {
                        content = reader.ReadToEnd();
                    }
                }
                else
                {
                    ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText30,
                        TransferStatus.Verbose);
                }
            }
            catch (Exception)
            {
                ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText30,
                    TransferStatus.Verbose);
            }

            return content;
        }

        /// <summary>
        /// Reboots the panel and waits until it is reachable again.
        /// </summary>
        /// <param name="commandService">The object used to communicate with the panel</param>
        /// <param name="progress"><see cref="IProgress{TransferResult}"/> object for progress updates.</param>
        /// <returns>Awaitable task.</returns>
        private async Task ReconnectToPanelAsync(ITerminalCommandService commandService,
            IProgress<TransferResult> progress)
        {
            try
            {
                var isConnected = await RebootAndWaitAsync(commandService, progress).ConfigureAwait(false);

                // False covers both a reboot command without a Verbose status and a panel that did
                // not answer within ReconnectToPanelTimeoutInSeconds.
                if (!isConnected)
                {
                    ReportExtensions.ReportProgress(progress,
                        Format(TransferLibTexts.LocalizedText28, ReconnectToPanelTimeoutInSeconds),
                        TransferStatus.Failure);

                    // This throw is caught below and wrapped again, so callers see the timeout
                    // message with an inner exception carrying the same message.
                    throw new TerminalCommunicationException(
                        Format(TransferLibTexts.LocalizedText28, ReconnectToPanelTimeoutInSeconds));
                }

                ReportExtensions.ReportProgress(progress, TransferLibTexts.LocalizedText16, TransferStatus.Success);
            }
            catch (Exception ex)
            {
                throw new TerminalCommunicationException(
                    Format(TransferLibTexts.LocalizedText28, ReconnectToPanelTimeoutInSeconds), ex);
            }
        }

        /// <summary>
        /// Stops the communication server on the panel and sends the start project command.
        /// </summary>
        /// <param name="commandService">The object used to communicate with the panel</param>
        /// <param name="projectExePath">Path to executable of the project</param>
        /// <param name="progress"><see cref="IProgress{TransferResult}"/> object for progress updates.</param>
        /// <returns>Awaitable task.</returns>
        private async Task StopServerAndStartProjectAsync(ITerminalCommandService commandService,
            string projectExePath, IProgress<TransferResult> progress)
        {
            try
            {
                // A null client becomes an exception, which the catch below wraps again in the
                // start-failed message.
                if (commandService == null)
                {
                    throw new TerminalCommunicationException(TransferLibTexts.LocalizedText10 +
                                                             StringTable.GetString(23682) +
                                                             TransferLibTexts.LocalizedText83);
                }

                await commandService.StopCommunicationServerOnTargetAsync()
                    .ConfigureAwait(false);

                var startResult = await TrySendProjectExePathToStartPanelAsync(commandService, projectExePath,
                        progress)
                    .ConfigureAwait(false);

                // A null start result is accepted; only a returned non-success status counts as a
                // failure.
                if (startResult != null && startResult.Status != TransferStatus.Success)
                {
                    throw new TerminalCommunicationException(TransferLibTexts.LocalizedText10);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including one from the stop command, surfaces as
                // TerminalCommunicationException with the start-failed text and the cause as its
                // inner exception.
                throw new TerminalCommunicationException(TransferLibTexts.LocalizedText10, ex);
            }
        }

        /// <summary>
        /// Connects to the terminal and puts it into the transfer state.
        /// </summary>
        /// <param name="commandService">The object used to communicate with the panel</param>
        /// <param name="fileService">The object used to get files from the panel</param>
        /// <param name="progress"><see cref="IProgress{TransferResult}"/> object for progress updates.</param>
        /// <param name="cancellationToken">Token used to cancel operation.</param>
        /// <param name="checkProjectNameSupport">Checks the project name support and sets the target in the transfer state before starting the communication server.</param>
        /// <returns>Awaitable task.</returns>
        private async Task ConnectTerminalAsync(ITerminalCommandService commandService,
            ITerminalFileService fileService, IProgress<TransferResult> progress, CancellationToken cancellationToken,
            bool checkProjectNameSupport = true)
        {
            // attempt counts up for the messages, while remainingTries counts down for the loop.
            // With the default of two tries, attempts 1 and 2 are reported.
            var isConnected = false;
            var remainingTries = TerminalConnectionMaxTries;
            var attempt = 0;

            try
            {
                while (!isConnected && remainingTries > 0)
                {
                    // Cancellation thrown here is caught below and wrapped as a connection
                    // failure.
                    cancellationToken.ThrowIfCancellationRequested();

                    attempt++;
                    ReportExtensions.ReportProgress(progress,
                        Format(TransferLibTexts.LocalizedText14, attempt, commandService.Ip),
                        TransferStatus.Verbose);

                    remainingTries--;

                    // The three validation steps pass false; ExecuteTransferAsync and
                    // BackupDatabaseAsync use the default true.
                    if (checkProjectNameSupport)
                    {
                        TransferResult result;

                        if (IsProjectNameSupported())
                        {
                            // Asked only when IsProjectNameSupported is true, that is, for any
                            // non-CE target or a CE name with a character above 127.
                            result = await commandService.SendIsUnicodeProjectNameSupported();

                            if (result == null || result.Status != TransferStatus.Success)
                            {
                                // With tries left, the attempt is repeated at once, skipping the
                                // pause at the end of the loop body.
                                if (remainingTries > 0)
                                {
                                    continue;
                                }

                                ReportExtensions.ReportProgress(progress,
                                    TransferLibTexts.LocalizedText50 + StringTable.GetString(23845) +
                                    TransferLibTexts.LocalizedText12,
                                    TransferStatus.Failure);
                                // On the last try the failure is reported and the loop is left, so
                                // the not-connected exception below follows.
                                break;
                            }
                        }

                        result = await commandService.SetTargetInTransferStateAsync().ConfigureAwait(false);

                        if (result == null || result.Status != TransferStatus.Success)
                        {
                            // A failed transfer-state request also retries without the pause. On
                            // the last try the loop simply ends unconnected.
                            continue;
                        }
                    }

                    var startResult = await commandService.StartCommunicationServerOnTargetAsync()
                        .ConfigureAwait(false);

                    // An attempt counts as a connection only if the server started and the file
                    // service then confirms the link.
                    if (startResult.Status == TransferStatus.Success)
                    {
                        isConnected = await fileService.VerifyConnectionAsync().ConfigureAwait(false);
                    }

                    // The pause also runs after a successful attempt, so connecting always costs
                    // at least one TimeBetweenTerminalConnectionTries.
                    await Task.Delay(TimeBetweenTerminalConnectionTries, cancellationToken)
                        .ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Any exception in the loop, cancellation included, is wrapped with the panel's
                // address. IsTimeoutException still finds a timeout inside it.
                throw new TerminalCommunicationException(
                    Format(TransferLibTexts.LocalizedText20, commandService.Ip), ex);
            }

            // Reached when all tries ended without a verified link, for example when the server
            // fails to start on both of the default two attempts.
            if (!isConnected)
            {
                throw new TerminalCommunicationException(
                    Format(TransferLibTexts.LocalizedText09, commandService.Ip));
            }

            ReportExtensions.ReportProgress(progress, Format(TransferLibTexts.LocalizedText13, commandService.Ip),
                TransferStatus.Verbose);
        }

        /// <summary>
        /// Sends the reboot command and waits until the panel is active again.
        /// </summary>
        /// <param name="commandService">The object used to communicate with the panel</param>
        /// <param name="progress"><see cref="IProgress{TransferResult}"/> object for progress updates.</param>
        /// <returns>True, if the panel became active within <see cref="ReconnectToPanelTimeoutInSeconds"/>; False otherwise.</returns>
        private async Task<bool> RebootAndWaitAsync(ITerminalCommandService commandService,
            IProgress<TransferResult> progress)
        {
            var isActive = false;

            // Only a Verbose status from the reboot command starts the wait; any other status
            // returns false at once.
            var rebootResult = await commandService.SendRebootTerminal(true).ConfigureAwait(false);

            if (rebootResult.Status == TransferStatus.Verbose)
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();

                // Elapsed time is compared in whole seconds, so with a limit of 600 a poll at
                // 599.9 s still runs. Each round probes, pauses TimeBetweenTerminalConnectionTries
                // and then reports the elapsed seconds.
                while (!isActive && stopwatch.ElapsedMilliseconds / 1000L < ReconnectToPanelTimeoutInSeconds)
                {
                    isActive = await CheckDeviceActiveAsync(commandService);

                    // The pause and the report also run after the panel answers, before the loop
                    // ends.
                    await Task.Delay(TimeBetweenTerminalConnectionTries).ConfigureAwait(false);

                    ReportExtensions.ReportProgress(progress,
                        Format(TransferLibTexts.LocalizedText88, (int)stopwatch.Elapsed.TotalSeconds),
                        TransferStatus.Verbose);
                }
            }

            return isActive;
        }

        /// <summary>
        /// Checks whether the panel answers as an active device.
        /// </summary>
        /// <param name="commandService">The object used to communicate with the panel</param>
        /// <returns>True, if the panel is active; False otherwise.</returns>
        private async Task<bool> CheckDeviceActiveAsync(ITerminalCommandService commandService)
        {
            // Each probe uses WaitForRebootPanelTimeoutInMilliseconds as its timeout. A Verbose
            // status counts as active, as with the reboot acknowledgement.
            var result = await commandService.CheckForActiveDevice(
                WaitForRebootPanelTimeoutInMilliseconds, 1);

            return result.Status == TransferStatus.Verbose;
        }
        #endregion

        /// <summary>
        /// The address of the panel whose hardware id (<c>DeviceEntry.SerialNumber</c>, the MAC address
        /// discovery reports) is given: the panels are asked again at the discovery address (the device
        /// service's), so a changed address is found; null where that panel does not answer.
        /// </summary>
        public async Task<string> GetIpAddressAsync(string serialNumber)
        {
            // A local Progress object receives the discovery reports and is not passed out. One
            // TimeoutHelper constant serves both timeouts, and the search cannot be cancelled.
            var progress = new Progress<TransferResult>();
            var terminals = await new DeviceService(progress, TimeoutHelper.AwaitResponseTimeout5SecondsInMs, IsTargetWindowsCE)
                .RequestConnectedTerminalsAsync(TimeoutHelper.AwaitResponseTimeout5SecondsInMs, progress, CancellationToken.None)
                .ConfigureAwait(false);

            // The first terminal whose MacAddress equals serialNumber, ignoring case, supplies the
            // address; no match gives null.
            return terminals.FirstOrDefault(terminal => string.Equals(terminal.MacAddress, serialNumber,
                StringComparison.OrdinalIgnoreCase))?.IpAddress;
        }
    }
}
