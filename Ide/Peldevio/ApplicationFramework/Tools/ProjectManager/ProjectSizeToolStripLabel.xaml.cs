/*
 * A text block shows the current project size and a tooltip with a per-database breakdown. It
 * keeps both up to date by recomputing from the size service each time that service raises
 * SizeChanged. UpdateSize reads the project's storage settings to decide whether the project has a
 * package. GetSizeModel then pulls the raw values from the service and converts them to kilobytes.
 * It also rounds the terminal totals up to multiples of 44 and wraps everything in a
 * ProjectSizeModel, whose computed properties format the label text and the tooltip. Disposing the
 * label unsubscribes it from the service.
 */
using System;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Storage;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	public partial class ProjectSizeToolStripLabel : TextBlock, IDisposable
	{
        /// <summary>
        /// An immutable snapshot of sizes already divided by 1024. Text and SizeToolTip are
        /// formatted again on every read rather than cached.
        /// </summary>
        private class ProjectSizeModel
        {
            public string Text => GetText();
            public string SizeToolTip => GetSizeToolTip();

            public double ProjectMemorySize { get; init; }
            public double ProjectFileSize { get; init; }
            public double TotalMemory { get; init; }
            public double DatabaseSize { get; init; }
            public double AlarmServerDatabaseSize { get; init; }
            public double DataLoggerDatabaseSize { get; init; }
            public double RecipeDatabaseSize { get; init; }
            public double AuditTrailDatabaseSize { get; init; }
            public double NVMTableSize { get; init; }
            public double AdditionalMemorySize { get; init; }
            public double AuditTrailAdditionalMemorySize { get; init; }
            public double NVMTableAdditionalMemorySize { get; init; }
            public bool HasPackage { get; init; }

            private string GetText()
            {
                // Both terms are rounded up to multiples of 44 in GetSizeModel, so their sum is
                // also a multiple of 44, e.g. 132 + 88 = 220.
                double projectSize = TotalMemory + ProjectMemorySize;
                if (HasPackage)
                {
                    // Each database part is stored as its base plus its additional share, so this
                    // sum gives back the raw database, audit trail and NVM totals over 1024. For
                    // example, database 51200 with additional 1024 gives 49 + 1 = 50.
                    double usbStorageCapacity = DatabaseSize + AdditionalMemorySize + AuditTrailDatabaseSize + NVMTableSize + AuditTrailAdditionalMemorySize + NVMTableAdditionalMemorySize;
                    return string.Format(TextsIde.ProjectSizeToolStripLabel_3xTargetSizeSDCardSize, projectSize, usbStorageCapacity);
                }
                return string.Format(TextsIde.ProjectSizeToolStripLabel_3xTargetSize, projectSize);
            }

            private string GetSizeToolTip()
            {
                // Both branches pass the same ten values in the same order, so the two resource
                // format strings must agree on their placeholder positions.
                if (HasPackage)
                {
                    return string.Format(TextsIde.ProjectSizeToolStripLabel_3xTerminalMemorySizeWithAdditionSizeAndSDCardStorage
                        , ProjectMemorySize
                        , ProjectFileSize
                        , AlarmServerDatabaseSize
                        , DataLoggerDatabaseSize
                        , RecipeDatabaseSize
                        , AdditionalMemorySize
                        , AuditTrailDatabaseSize
                        , AuditTrailAdditionalMemorySize
                        , NVMTableSize
                        , NVMTableAdditionalMemorySize);
                }
                return string.Format(TextsIde.ProjectSizeToolStripLabel_3xTerminalMemorySizeWithAdditionSize
                    , ProjectMemorySize
                    , ProjectFileSize
                    , AlarmServerDatabaseSize
                    , DataLoggerDatabaseSize
                    , RecipeDatabaseSize
                    , AdditionalMemorySize
                    , AuditTrailDatabaseSize
                    , AuditTrailAdditionalMemorySize
                    , NVMTableSize
                    , NVMTableAdditionalMemorySize);
            }
        }

        private readonly IProjectSizeServiceIde projectSizeService;
        private readonly ILazy<IProjectManager> projectManager; 

		/// <summary>
		/// The project manager is resolved lazily and is first touched when UpdateSize reads Value.
		/// </summary>
		public ProjectSizeToolStripLabel() : this(ServiceContainerCF.GetService<IProjectSizeServiceIde>(), ServiceContainerCF.GetServiceLazy<IProjectManager>())
		{}

        public ProjectSizeToolStripLabel(IProjectSizeServiceIde projectSizeService, ILazy<IProjectManager> projectManager)
        {
            this.projectSizeService = projectSizeService;
            this.projectManager = projectManager;
            // Filling the label before subscribing means it shows sizes at once, without waiting
            // for the first SizeChanged event.
            UpdateSize();
            projectSizeService.SizeChanged += ReoSizeChanged;
        }

        private void ReoSizeChanged(object sender, EventArgs e)
        {
            UpdateSize();
        }

        /// <summary>
        /// Shows the current sizes; a project whose database lies on the SD card counts as having
        /// a package. Nothing to show empties the label.
        /// </summary>
        private void UpdateSize()
        {
            // The cast yields null when there is no project or when another storage provider type
            // is used, and the label then treats the project as having no package.
            var storageSettings = projectManager.Value?.Project?.StorageProviderSettings as LocallyHostedProjectStorageProviderSettings;
            ProjectSizeModel model = GetSizeModel(storageSettings != null && storageSettings.StorageLocationIsSdCard);
            // A null model, meaning nothing to show, blanks the text and clears the tooltip.
            Text = model?.Text ?? string.Empty;
            ToolTip = model?.SizeToolTip;
        }

        private ProjectSizeModel GetSizeModel(bool hasPackage)
        {
            var projectSize = projectSizeService.ProjectSizeMemorySize;
            var nvmTableSize = projectSizeService.NonVolatileMemorySize;
            var databaseSizeWithoutAlarmServerAndDataLogger = projectSizeService.DatabaseMemorySize;
            var auditTrailDatabasSize = projectSizeService.AuditTrailMemorySize;
            var alarmServerDatabaseSize = 0.0;
            var dataLoggerDatabaseSize = 0.0;
            var recipeDatabaseSize = 0.0;
            var databaseAdditionalMemorySize = 0.0;
            // With a package, the database, audit trail and NVM sizes stay out of the terminal
            // total and are shown separately in GetText. For example, with project 102400,
            // database 51200 and no package, the total is 153600.
            var totalSize = projectSize + (hasPackage ? 0.0 : databaseSizeWithoutAlarmServerAndDataLogger + auditTrailDatabasSize + nvmTableSize);
            // A project size of zero or less yields null even if other sizes are positive. The
            // extra service values below are read only after this check passes.
            if (totalSize <= 0 || projectSize <= 0)
            {
                return null;
            }

            var packageSize = projectSizeService.PackageSizeMemorySize;
            alarmServerDatabaseSize = projectSizeService.AlarmServerDatabaseMemorySize;
            dataLoggerDatabaseSize = projectSizeService.DataLoggerDatabaseMemorySize;
            databaseAdditionalMemorySize = projectSizeService.DatabaseAdditionalMemorySize;
            recipeDatabaseSize = projectSizeService.RecipeDatabaseMemorySize;

            // The additional memory is attributed to the audit trail or NVM table only when that
            // part has content. It is subtracted from that part's size below, so each part splits
            // into a base and an additional share.
            var auditTrailAdditionalMemorySize = auditTrailDatabasSize > 0 ? databaseAdditionalMemorySize : 0;
            var nvmTableAdditionalMemorySize = nvmTableSize > 0 ? databaseAdditionalMemorySize : 0;
            
            return new ProjectSizeModel
            {
                HasPackage = hasPackage,
                ProjectMemorySize = GetCeilingSize(ConvertToKByte(packageSize)),
                ProjectFileSize = ConvertToKByte(projectSize),
                TotalMemory = GetCeilingSize(ConvertToKByte(totalSize)),
                DatabaseSize = ConvertToKByte(databaseSizeWithoutAlarmServerAndDataLogger - databaseAdditionalMemorySize),
                AlarmServerDatabaseSize = ConvertToKByte(alarmServerDatabaseSize),
                DataLoggerDatabaseSize = ConvertToKByte(dataLoggerDatabaseSize),
                RecipeDatabaseSize = ConvertToKByte(recipeDatabaseSize),
                AuditTrailDatabaseSize = ConvertToKByte(auditTrailDatabasSize - auditTrailAdditionalMemorySize),
                NVMTableSize = ConvertToKByte(nvmTableSize - nvmTableAdditionalMemorySize),
                AdditionalMemorySize = ConvertToKByte(databaseAdditionalMemorySize),
                AuditTrailAdditionalMemorySize = ConvertToKByte(auditTrailAdditionalMemorySize),
                NVMTableAdditionalMemorySize = ConvertToKByte(nvmTableAdditionalMemorySize)
            };
        }

        private static double GetCeilingSize(double value)
        {
            const double CeilingUnit = 44.0;
            // Rounds up to the next multiple of 44: 100 becomes 3 × 44 = 132, 88 stays 88, and 0
            // stays 0.
            value = CeilingUnit * Math.Ceiling(value / CeilingUnit);
            return value;
        }

        private double ConvertToKByte(double size)
        {
            const double KBYTE = 1024d;
            // Every value the model holds passes through here, so all displayed figures are
            // service values divided by 1024.
            return size / KBYTE;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching here stops the service from calling UpdateSize on this label after
                // disposal. This happens only on the disposing path.
                projectSizeService.SizeChanged -= ReoSizeChanged;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
