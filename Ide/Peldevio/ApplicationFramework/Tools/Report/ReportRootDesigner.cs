using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Reporting;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Report
{
    /// <summary>
    /// Root designer for reports
    /// </summary>
    public sealed class ReportRootDesigner : DesignerBase
    {
        private readonly ReportHelper reportHelper;
        private readonly IList<ReportFlaggedForDeletion> reportsFlaggedForDeletion;
        private readonly IList<UnsavedReportTemplate> newOrRenamedTemplates;
        private readonly ILazy<IProtectableItemServiceIde> protectableItemService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportRootDesigner"/> class.
        /// </summary>
        public ReportRootDesigner()
            : this(ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportRootDesigner"/> class.
        /// </summary>
        /// <param name="protectableItemService">The protectable item service.</param>
        public ReportRootDesigner(ILazy<IProtectableItemServiceIde> protectableItemService)
            : base(typeof(ReportDesignerView))
        {
            this.protectableItemService = protectableItemService;
            this.reportsFlaggedForDeletion = new List<ReportFlaggedForDeletion>();
            this.reportHelper = new ReportHelper();
            this.newOrRenamedTemplates = new List<UnsavedReportTemplate>();
        }

        /// <summary>
        /// Gets the component.
        /// </summary>
        public Reports AvailableReports
        {
            get
            {
                return (Reports)this.Component;
            }
        }

        private IMessageBoxServiceIde messageBoxService
        {
            get
            {
                return ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
            }
        }

        /// <summary>
        /// Notifies the code that the load process has completed successfully and the designer has loaded.
        /// </summary>
        protected override void LoadViewCompleted()
        {
            base.LoadViewCompleted();
            this.EnsureWorkingDirectoriesExist();
        }

        /// <summary>
        /// Performs the actual process of saving the file.
        /// </summary>
        protected override void DesignerSaved(object sender, EventArgs e)
        {
            base.DesignerSaved(sender, e);

            // Templates are saved before flagged files are deleted, and each save is only
            // attempted, so one failure does not stop the rest.
            foreach (var template in this.newOrRenamedTemplates)
            {
                template.TrySave();
            }

            foreach (var reportFlaggedForDeletion in this.reportsFlaggedForDeletion)
            {
                reportFlaggedForDeletion.Delete();
            }

            // Both lists are cleared after every save, so a template or file that failed is not
            // retried on the next save.
            this.reportsFlaggedForDeletion.Clear();
            this.newOrRenamedTemplates.Clear();
        }

        /// <summary>
        /// Triggers the generation of a new report
        /// </summary>
        /// <param name="reportFileName">Name of the report file.</param>
        internal void AddReport(string reportFileName)
        {
            var template = this.CreateTemplate(reportFileName);
            if (template == null)
            {
                return;
            }

            // If the new file name matches a report deleted earlier in this session, the flag is
            // removed so that saving does not delete the file just added.
            this.UnflagReportForDeletion(template);

            this.AvailableReports.AddReportByFilename(template.FileName);
        }

        /// <summary>
        /// Triggers the generation of new query.
        /// </summary>
        internal void AddQuery()
        {
            this.AvailableReports.AddQuery();
        }

        /// <summary>
        /// Called when a report has been deleted, this causes the reports file to be flagged for deletion.
        /// </summary>
        /// <param name="report">The report that has been deleted.</param>
        internal void FlagReportForDeletion(IReport report)
        {
            // Protected reports are never flagged, so deleting them in the designer leaves their
            // file on disk.
            if (!this.protectableItemService.Value.IsEnabled(report))
            {
                return;
            }

            this.reportsFlaggedForDeletion.Add(new ReportFlaggedForDeletion(this.reportHelper.ProjectFolderPath, report.FileName));
        }

        /// <summary>
        /// Tries to update the specified report.
        /// </summary>
        /// <param name="report">The report.</param>
        /// <param name="reportFileName">Name of the report file.</param>
        internal void UpdateReport(IReport report, string reportFileName)
        {
            if (report == null)
            {
                return;
            }

            var template = new UnsavedReportTemplate(reportFileName, this.reportHelper.ProjectFolderPath);

            if (!template.IsValid)
            {
                return;
            }

            // Same file name as now: the file is only re-imported and queued for saving, and the
            // project is marked changed without renaming.
            if (template.FileName.Equals(report.FileName))
            {
                this.newOrRenamedTemplates.Add(template);
                ServiceContainerCF.GetService<IObjectNotificationService>().NotifyObjectChanged(false);
                return;
            }

            // Other reports are matched by name, so only a different report can count as a
            // conflict. SingleOrDefault throws if two reports already share the file.
            var conflictingReport = this.AvailableReports.ReportItems
                .Where(r => !r.Name.Equals(report.Name, StringComparison.Ordinal))
                .SingleOrDefault(r => r.FileName.Equals(template.FileName, StringComparison.Ordinal));

            if (conflictingReport != null)
            {
                this.ShowNotUniqueMessage(conflictingReport, TextsIde.ReportTemplateUpdateFailedCaption);
                return;
            }

            this.UpdateReportFile(report, template);
        }

        /// <summary>
        /// Creates a template for the specified file if it is valid and not used by another report.
        /// </summary>
        private UnsavedReportTemplate CreateTemplate(string reportFileName)
        {
            if (string.IsNullOrWhiteSpace(reportFileName))
            {
                return null;
            }

            var template = new UnsavedReportTemplate(reportFileName, this.reportHelper.ProjectFolderPath);

            if (!template.IsValid)
            {
                return null;
            }

            // Any existing report using the file blocks the insert. SingleOrDefault throws if
            // duplicates already exist.
            var alreadyConfiguredReport = this.AvailableReports.ReportItems.Where(
                r => r.FileName.Equals(template.FileName, StringComparison.Ordinal)).SingleOrDefault();
            if (alreadyConfiguredReport != null)
            {
                this.ShowNotUniqueMessage(alreadyConfiguredReport, TextsIde.ReportTemplateInsertFailedCaption);
                return null;
            }

            // Added to the save queue only once every check has passed, so rejected files are
            // never saved.
            this.newOrRenamedTemplates.Add(template);
            return template;
        }

        /// <summary>
        /// Shows the insert/update fail prompt.
        /// </summary>
        private void ShowNotUniqueMessage(IReport report, string caption)
        {
            this.messageBoxService.Show(string.Format(TextsIde.ReportTemplateNotUniqueMessage, report.Name), caption);
        }

        /// <summary>
        /// Updates the file that the specifed report points towards.
        /// </summary>
        private void UpdateReportFile(IReport report, UnsavedReportTemplate newTemplate)
        {
            // A protected report keeps its file, and no change is queued.
            if (!this.protectableItemService.Value.IsEnabled(report))
            {
                return;
            }

            // The flag is removed first so that the new file is not deleted if it was flagged
            // earlier, and only then is the old file flagged.
            this.UnflagReportForDeletion(newTemplate);

            this.reportsFlaggedForDeletion.Add(new ReportFlaggedForDeletion(this.reportHelper.ProjectFolderPath, report.FileName));
            var reportToUpdate = this.AvailableReports.ReportItems.Where(
                assignment => assignment.FileName.Equals(report.FileName, StringComparison.Ordinal)).SingleOrDefault();
            // Assumes exactly one report points at the old file. With none, this line throws a
            // null reference.
            reportToUpdate.FileName = newTemplate.FileName;

            this.newOrRenamedTemplates.Add(newTemplate);
        }

        private void UnflagReportForDeletion(UnsavedReportTemplate newTemplate)
        {
            var filteredSets = this.reportsFlaggedForDeletion.Where(x => x.ReportFileName == newTemplate.FileName && x.WorkingDirectoryAbsolute == newTemplate.WorkingDirectoryAbsolute);

            // SingleOrDefault throws if the same file was flagged twice, for example when it is
            // deleted twice before a save.
            var itemToDelete = filteredSets.SingleOrDefault();
            if (itemToDelete != null)
            {
                this.reportsFlaggedForDeletion.Remove(itemToDelete);
            }
        }

        /// <summary>
        /// Ensures that the working directories exists on disk.
        /// </summary>
        private void EnsureWorkingDirectoriesExist()
        {
            // Only the template folder is ensured here, and only once the view has loaded.
            if (Directory.Exists(this.reportHelper.ProjectFolderPath))
            {
                return;
            }

            Directory.CreateDirectory(this.reportHelper.ProjectFolderPath);
        }
    }
}
