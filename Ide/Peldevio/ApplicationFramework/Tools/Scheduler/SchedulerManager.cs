/*
 * Imports and exports the jobs of one Scheduler through the import and export services, and keeps
 * the designer host's container in step with the scheduler's job list. Import hands the current
 * jobs, the accepted extensions and three name callbacks to the service. A non-null result
 * replaces the scheduler's jobs: container jobs missing from the result are removed, and each
 * result job is added under its own transaction. Export sends the live job collection. The
 * job-period list for combo boxes is built once and shared by every instance.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Scheduler
{
    /// <summary>
    /// The installable manager of the Sceduler designer.
    /// </summary>
    internal class SchedulerManager
    {
        #region Fields

        /// <summary>
        /// Both import and export use these extensions: the scheduler-jobs XML format plus the
        /// Excel workbook and template formats.
        /// </summary>
        private static readonly string[] _InstallableComponentExtensions = { Constants.FileExtensions.XML_SchedulerJobs, Constants.FileExtensions.XLS, Constants.FileExtensions.XLT
                                                                           , Constants.FileExtensions.XLSX, Constants.FileExtensions.XLSM, Constants.FileExtensions.XLTX, Constants.FileExtensions.XLTM };

        private readonly Scheduler _scheduler;
        private readonly IDesignerHost _host;
        /// <summary>
        /// Static cache, filled on the first read of SchedulerJobPeriods and then shared by all
        /// managers.
        /// </summary>
        private static BindingList<ComboHelper<SchedulerJobPeriods>> _schedulerJobPeriods;

        #endregion

        #region Ctor

        public SchedulerManager(Scheduler scheduler, IDesignerHost host)
        {
            _scheduler = scheduler;
            _host = host;
        }

        #endregion

        #region Properties

        public static BindingList<ComboHelper<SchedulerJobPeriods>> SchedulerJobPeriods
        {
            get
            {
                return GetSchedulerJobPeriods();
            }
        }

        private static IImportService ImportService
        {
            get
            {
                // Looked up on each access. Callers treat a null result as no service and skip
                // their action.
                return ServiceContainerCF.GetServiceSafe<IImportService>();
            }
        }

        private static IExportService ExportService
        {
            get
            {
                return ServiceContainerCF.GetServiceSafe<IExportService>();
            }
        }

        #endregion

        #region Methods

        public void ImportAction()
        {
            var service = ImportService;

            if (service == null)
            {
                return;
            }

            // Copies the job references into a new list, so the service is handed a list separate
            // from the scheduler's own collection.
            var components = new System.Collections.Generic.List<ISchedulerJob>();
            components.AddRange(_GetComponents());
            ImportManagerImpl importManager = new ImportManagerImpl(typeof(ISchedulerJob));
            var result = service.Import(components, _InstallableComponentExtensions, importManager, GetComponentName, GetComponentModifiedName, SetComponentModifiedName, null, null);

            // A null result leaves the scheduler and the container untouched. Any other result
            // replaces all current jobs, and an empty list removes them all.
            if (result == null)
            {
                return;
            }
            AddComponentsFromCollection(result);
        }

        public void ExportAction()
        {
            var service = ExportService;

            if (service == null)
            {
                return;
            }

            var components = _GetComponents();

            // Passes the scheduler's own collection, not a copy.
            service.Export(components, _InstallableComponentExtensions, null, false);
        }

        #endregion

        #region Private methods

        private void _ClearComponents()
        {
            _scheduler.SchedulerJobs.Clear();
        }

        private void _AddComponents(System.Collections.Generic.IEnumerable<ISchedulerJob> components)
        {
            foreach (var component in components)
            {
                AddComponent(component);
            }
        }

        private void AddComponent(ISchedulerJob mathBlock)
        {
            var componentName = mathBlock.Name;

            // Each job gets its own transaction. A failure cancels only that job, and the loop in
            // _AddComponents goes on with the next one.
            using (var transaction = _host.CreateTransaction(Peldevio.ApplicationFramework.Tools.Constants.DesignerImportTransactionName))
            {
                try
                {
                    _scheduler.SchedulerJobs.Add(mathBlock);
                    _host.Container.Add(mathBlock, componentName);
                }
                catch (Exception ex)
                {
                    // The error message is shown to the user and the transaction is cancelled, so
                    // the exception does not propagate.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                    transaction.Cancel();
                    return;
                }

                transaction.Commit();
            }
        }

        private static BindingList<ComboHelper<SchedulerJobPeriods>> GetSchedulerJobPeriods()
        {
            if (_schedulerJobPeriods == null)
            {
                _schedulerJobPeriods = new BindingList<ComboHelper<SchedulerJobPeriods>>();
                // Adds one ComboHelper per enum value, in the order Enum.GetValues returns them.
                foreach (SchedulerJobPeriods period in Enum.GetValues(typeof(SchedulerJobPeriods)))
                {
                    _schedulerJobPeriods.Add(new ComboHelper<SchedulerJobPeriods>(period));
                }
            }

            return _schedulerJobPeriods;
        }

        private SchedulerJobs _GetComponents()
        {
            return _scheduler.SchedulerJobs;
        }

        /// <summary>
        /// The name callback and the modified-name callback both read the same ModifiedName option,
        /// so the service sees one value for either.
        /// </summary>
        private string GetComponentName(ref System.Collections.Generic.Dictionary<string, string> importOptions)
        {
            return GetComponentModifiedName(ref importOptions);
        }

        private string GetComponentModifiedName(ref System.Collections.Generic.Dictionary<string, string> importOptions)
        {
            string name;
            // A missing key stores an empty name and returns it. For example, an empty options
            // dictionary comes back holding ModifiedName = "" and the call returns "".
            if (!importOptions.TryGetValue(Constants.ImportExportOptionsKeys.ModifiedName, out name))
            {
                name = string.Empty;
                importOptions[Constants.ImportExportOptionsKeys.ModifiedName] = name;
            }

            return name;
        }

        private void SetComponentModifiedName(ref System.Collections.Generic.Dictionary<string, string> importOptions, string name)
        {
            // This writes under the ModifiedName key, which the getters above read.
            importOptions[Constants.ImportExportOptionsKeys.ModifiedName] = name;
        }

        private void AddComponentsFromCollection(System.Collections.Generic.IList<ISchedulerJob> components)
        {
            // The list is cleared before the host is checked, so with a null host the method
            // returns with the list empty.
            _ClearComponents();

            if (_host == null)
            {
                return;
            }

            // Removals are gathered in a separate list and applied after the loop, not during the
            // enumeration of Components.
            var componentsToRemove = new System.Collections.Generic.List<ISchedulerJob>();
            foreach (var component in _host.Container.Components)
            {
                var mathBlock = component as ISchedulerJob;
                if (mathBlock == null)
                {
                    continue;
                }

                // Only job components absent from the imported list are removed. Jobs present in
                // both stay in the container.
                if (!components.Contains(mathBlock))
                {
                    componentsToRemove.Add(mathBlock);
                }
            }

            foreach (var component in componentsToRemove)
            {
                _host.Container.Remove(component);
            }

            _AddComponents(components);
        }
        #endregion
    }
}
