/*
 * Holds the mutable settings of one transfer session as plain properties, with no validation or
 * change notification. Code reaches the shared object through Instance, which asks the service
 * locator on every access instead of caching the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TransferGUI.Services
{
    using TransferGUI.Models;
    using TransferGUI.Utilities.Enums;
    using Peldevio.ApplicationFramework.Interfaces;

    public class TransferSettingsService
    {
        /// <summary>
        /// The session's settings, the one the service locator holds.
        /// </summary>
        public static TransferSettingsService Instance => ServiceLocator.GetService<TransferSettingsService>();

        /// <summary>
        /// Has no default, so it stays null until assigned.
        /// </summary>
        public Func<string, string, Task> CompressProjectSourcesFunc { get; set; }

        public bool AlwaysBackupProjectToMemoryCard { get; set; }

        public bool AlwaysDownloadProjectSources { get; set; }

        public string DownloadProjectSourcesPassword { get; set; }

        public OverwriteFilesEnum OverwriteFilesOnTarget { get; set; }

        public string OutputPath { get; set; }

        public TransferType TransferType { get; set; }

        public bool IsTargetWindowsCe { get; set; }

        public Version DTVersion { get; set; }

        public string PathToTerminalIcons { get; set; }

        /// <summary>
        /// Also null until assigned, since nothing here fills the map.
        /// </summary>
        public IDictionary<string, string> TerminalTypeToIconMap { get; set; }

        public SessionSettings SessionSettings { get; set; }

        public string DatabaseFileName { get; set; }

        public string ProjectName { get; set; }

        public string TempFolder { get; set; }

        /// <summary>
        /// Determines if the transfer tool should be opened separately
        /// </summary>
        public bool IsStandalone { get; set; } = false;
    }
}
