/*
 * Decides whether to import settings from an earlier installed version and records the outcome as
 * a DWORD under a current-user registry key. The decision is made once, in the constructor that
 * the static Instance field runs. A previous version counts as installed when an entry of
 * PreviousApplicationRegistryKeyPaths has an install key under HKCU; with none, import is
 * unsupported. The stored status moves between Never, Request and Done: RequestImport writes
 * Request, the next start treats Request as automatic import, and a constructor run that gets past
 * its early returns writes Done. Importers then report a count per item category, and the GUI
 * report appears once every category has a count.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.ComponentModel.Design;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MessageBox;
using Peldevio.ApplicationFramework.Tools.SilentMode;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.Settings
{
    public class ImportProductSettings : IImportProductSettings
    {
        const string RegistryKeyValueName = "CopySettingsHandled";
        const CopySettingsStatus RegistryKeyValueDefault = CopySettingsStatus.Never;

        readonly ILazy<IBrandServiceIde> brandService;
        readonly ILazy<ICommandLineService> commandLineService;
        readonly ILazy<IFileSettingsServiceIde> fileSettingsService;
        readonly ImportProductSettingsReportGenerator reportGenerator;
        readonly ImportProductSettingsGui gui;
        string invariableCachedPreviousApplicationRegistryKeyPath; // IMPORTANT: keep write-once or cache reference instead
        string cachedCurrentPublicDocumentsPath;                   // IMPORTANT: keep write-once or cache reference instead
        string invariableCachedPreviousPublicDocumentsPath;        // IMPORTANT: keep write-once or cache reference instead
        bool isImportRequested;

        /// <summary>
        /// Private, so the only instance comes from the static Instance field; in design mode the
        /// lazy services, the GUI and the report generator all stay null.
        /// </summary>
        ImportProductSettings()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
                return;

            brandService = ServiceContainerCF.GetServiceLazy<IBrandServiceIde>();
            commandLineService = ServiceContainerCF.GetServiceLazy<ICommandLineService>();
            fileSettingsService = ServiceContainerCF.GetServiceLazy<IFileSettingsServiceIde>();
            // The GUI is created before the early return so RequestImport can still show dialogs
            // after the import was handled on an earlier start.
            gui = new ImportProductSettingsGui(IsRunningFromCommandLine);
            // When the status is already Done, IsImportRequested stays false, reportGenerator
            // stays null, and the status is not rewritten.
            if (isImportHandled)
                return;

            if (IsImportSupported)
            {
                // A pending Request, the auto-import option or the settings switch import without
                // asking; otherwise the user is asked only while the status is still Never.
                if (IsAutomaticImportMode)
                    IsImportRequested = true;
                else if (isImportNeverRequested && IsUserConfirmationRequired())
                    IsImportRequested = true;
            }
            // reportGenerator is created only here, and ReportImportedItem checks
            // IsImportRequested before touching it.
            if (IsImportRequested)
                reportGenerator = new ImportProductSettingsReportGenerator();
            // Reached whether or not import was supported or accepted, so later starts return at
            // the isImportHandled check until RequestImport writes Request again.
            SetCopySettingsStatus(CopySettingsStatus.Done);
        }

        bool IsImportRequested
        {
            get => isImportRequested;
            set => isImportRequested = value;
        }

        bool IsImportSupported => PreviousApplicationRegistryKeyPath != null;

        bool isImportNeverRequested => GetCopySettingsStatus() == CopySettingsStatus.Never;

        bool shouldDisplayMessage => GetCopySettingsStatus() == CopySettingsStatus.Request;

        bool isImportHandled => GetCopySettingsStatus() == CopySettingsStatus.Done;

        bool IsAutomaticImportMode =>
            PeldevioApplicationDT.AutoImportPreviousSettings
            || IsRunningFromCommandLine || shouldDisplayMessage;

        /// <summary>
        /// The same switch also puts the GUI into silent mode.
        /// </summary>
        bool IsRunningFromCommandLine => commandLineService.Value.CheckSwitch("settings");

        string brandName => brandService.Value.ProductNameWithoutVersionNumber;

        string PreviousApplicationRegistryKeyPath
        {
            // FirstOrDefault yields null when no previous version is installed, so in that case
            // the registry is searched again on every access.
            get => invariableCachedPreviousApplicationRegistryKeyPath ??
                (invariableCachedPreviousApplicationRegistryKeyPath = GetPreviousApplicationRegistryKeyPath());
        }

        string CurrentPublicDocumentsPath
        {
            get
            {
                if (cachedCurrentPublicDocumentsPath != null)
                    return cachedCurrentPublicDocumentsPath;
                // Falls back to PeldevioApplicationDT's common documents folder when the file
                // settings service resolves to null.
                cachedCurrentPublicDocumentsPath =
                    fileSettingsService.Value != null ? fileSettingsService.Value.CommonApplicationDataFolder : PeldevioApplicationDT.PeldevioApplicationCommonDocuments;
                return cachedCurrentPublicDocumentsPath;
            }
        }

        string PreviousPublicDocumentsPath
        {
            get
            {
                if (invariableCachedPreviousPublicDocumentsPath != null)
                    return invariableCachedPreviousPublicDocumentsPath;
                // Do not cache if unpredictable conditions preventing key value conversion.
                if (string.IsNullOrEmpty(CurrentPublicDocumentsPath) ||
                    string.IsNullOrEmpty(PreviousApplicationRegistryKeyPath))
                    return string.Empty;
                // The previous folder is a sibling of the current one, named after the last
                // segment of the previous registry path; example: current X\Docs\NewApp and key
                // path ...\OldApp give X\Docs\OldApp.
                var documentsPath = Path.GetDirectoryName(CurrentPublicDocumentsPath);
                var previousApplicationName = Path.GetFileName(PreviousApplicationRegistryKeyPath);
                if (string.IsNullOrEmpty(documentsPath) || string.IsNullOrEmpty(previousApplicationName))
                    return string.Empty;
                invariableCachedPreviousPublicDocumentsPath = Path.Combine(documentsPath, previousApplicationName);
                return invariableCachedPreviousPublicDocumentsPath;
            }
        }

        /// <summary>
        /// The order of PreviousApplicationRegistryKeyPaths sets the priority: the first entry
        /// whose install key exists wins.
        /// </summary>
        string GetPreviousApplicationRegistryKeyPath() =>
            PeldevioApplicationDT.PreviousApplicationRegistryKeyPaths.FirstOrDefault(pathToCheck => IsAppVersionInstalled(pathToCheck));

        /// <summary>
        /// Importers call this once per ImportProductItem. From the call that fills the last
        /// missing category onward, each call shows the report, and an empty report switches the
        /// title to the "no items found" text.
        /// </summary>
        void ReportImportedItem(ImportProductItem importProductItem, int numberOfImportedItems)
        {
            if (!IsImportRequested)
                return;
            if (!reportGenerator.ExecuteGenerateImportReportDataSection(importProductItem, numberOfImportedItems))
                return;

            var mainMessage = reportGenerator.GenerateMessages();
            var reportMessage = string.IsNullOrEmpty(mainMessage) ?
                TextsIde.NoItemsFoundToImport : TextsIde.ImportedItemsFromPreviousVersion;
            gui.ShowImportReport(mainMessage, string.Format(reportMessage, brandName));
        }

        /// <summary>
        /// Command-line runs record Request and exit with code 0, so the next start imports
        /// automatically. Interactive runs record Request only if the user agrees, then warn that a
        /// restart is needed.
        /// </summary>
        void RequestImport()
        {
            if (!IsImportSupported)
                return;
            if (IsRunningFromCommandLine)
            {
                SetCopySettingsStatus(CopySettingsStatus.Request);
                Environment.Exit(0);
            }
            if (!IsUserConfirmationRequired())
                return;

            SetCopySettingsStatus(CopySettingsStatus.Request);
            gui.ShowWarning(
                string.Format(TextsIde.ApplicationMustBeRestartedToImportSettings, brandName),
                string.Format(TextsIde.ApplicationMustBeRestartedToFunctionTitle, brandName));
        }

        bool IsUserConfirmationRequired() => gui.ShowConfirmationDialog(
                string.Format(TextsIde.ImportSettingsFromPreviousVersion, brandName), TextsIde.ImportSettings);

        /// <summary>
        /// A missing key, a missing value (the default argument) and any unknown number all read as
        /// Never.
        /// </summary>
        CopySettingsStatus GetCopySettingsStatus()
        {
            using (var productRegistryKey = GetPreviousApplicationRegistryKey(PeldevioApplicationDT.PreviousVersionRegistryKeyPath))
            {
                if (productRegistryKey == null)
                    return CopySettingsStatus.Never;
                switch (Convert.ToInt32(productRegistryKey.GetValue(RegistryKeyValueName, RegistryKeyValueDefault)))
                {
                case 0: return CopySettingsStatus.Never;
                case 2: return CopySettingsStatus.Request;
                case 1: return CopySettingsStatus.Done;
                default: return CopySettingsStatus.Never;
                }
            }
        }

        void SetCopySettingsStatus(CopySettingsStatus status)
        {
            // CreateSubKey creates the key when it is absent, so this write works even before any
            // status was stored.
            using (var productRegistryKey = Registry.CurrentUser.CreateSubKey(PeldevioApplicationDT.PreviousVersionRegistryKeyPath))
            {
                if (productRegistryKey == null)
                    return;
                productRegistryKey.SetValue(RegistryKeyValueName, Convert.ToInt32(status), RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// These numbers are what the registry stores, so changing the member order would change
        /// the meaning of existing values.
        /// </summary>
        enum CopySettingsStatus
        {
            Never = 0,
            Done,
            Request
        }

        /// <summary>
        /// OpenSubKey returns null when the subkey is missing, which callers treat as "not
        /// installed" or Never; the caller disposes the returned key.
        /// </summary>
        static RegistryKey GetPreviousApplicationRegistryKey(string path, RegistryKeyPermissionCheck permissionsCheck = RegistryKeyPermissionCheck.Default)
        {
            using (var productRegistryKey = Registry.CurrentUser)
                return productRegistryKey.OpenSubKey(path, permissionsCheck);
        }

        bool IImportProductSettings.IsImportSupported => IsImportSupported;

        bool IImportProductSettings.IsImportRequested => IsImportRequested;

        string IImportProductSettings.PreviousApplicationRegistryKeyPath => PreviousApplicationRegistryKeyPath;

        string IImportProductSettings.PreviousPublicDocumentsPath => PreviousPublicDocumentsPath;

        string IImportProductSettings.CurrentPublicDocumentsPath => CurrentPublicDocumentsPath;

        void IImportProductSettings.RequestImport() => RequestImport();

        void IImportProductSettings.ReportImportedItem(ImportProductItem importProductItem, int numberOfImportedItems) =>
            ReportImportedItem(importProductItem, numberOfImportedItems);

        /// <summary>
        /// The constructor runs during type initialization, so the registry checks and any
        /// confirmation dialog happen before the first member of Instance is used.
        /// </summary>
        public static readonly IImportProductSettings Instance = new ImportProductSettings();

        /// <summary>
        /// The argument is an entry of PreviousApplicationRegistryKeyPaths, mapped to its install
        /// key path, whose presence under HKCU is the test.
        /// </summary>
        bool IsAppVersionInstalled(string version) =>
            GetPreviousApplicationRegistryKey(PeldevioApplicationDT.GetInstallRegistryKeyPath(version)) != null;
    }
}
