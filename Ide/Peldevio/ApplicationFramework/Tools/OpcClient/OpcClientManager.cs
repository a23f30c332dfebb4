/*
 * Imports and exports OPC client tags for one controller or for the global controller, and imports
 * structured tags from primitive references. The constructor builds the ordered list of column
 * names that both the export and the import services use for the tag table. Export fills a lookup
 * from data items to their global tags, turns the controller's items into DataItemImportInfo rows,
 * and clears the lookup afterwards. Import compares the file against the existing tags, optionally
 * removes unused tags, creates the new items, and then updates the existing global tags from the
 * imported rows. Services are fetched lazily from ServiceContainerCF and cached in fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Text;
using System.Windows;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Engine.Design;
using log4net;
using Peldevio.ApplicationFramework.Common.Features.DesignerItemBase;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.OpcClient.Features;
using Peldevio.ApplicationFramework.Tools.StructuredTag.TagsInitialization;
using MergeAction = Peldevio.ApplicationFramework.Interfaces.MergeAction;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class OpcClientManager
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DataItemImportExportHelper));

        const bool _useScaling = false;
        /// <summary>
        /// The controller this manager works for; it can be the global controller or a single data
        /// source container, and several paths branch on which one it is.
        /// </summary>
        private readonly IControllerBase _controller;
        private readonly IDesignerHost _designerHost;
        /// <summary>
        /// Ordered column names for the import/export table; filled once in the constructor and
        /// passed as an array to both services.
        /// </summary>
        private readonly IList<string> _columns;
        /// <summary>
        /// Maps each data item to the global tag whose first sub-item holds it. It is filled only
        /// for the length of an export and is empty otherwise.
        /// </summary>
        private readonly Dictionary<IDataItem, IGlobalDataItem> _globalDataItemsForExtensionTags;
        /// <summary>
        /// Item IDs collected during a structured-tag import whose data type is not a defined
        /// BEDATATYPE value; cleared at the start of each such import and reported in a message box
        /// at its end.
        /// </summary>
        private readonly List<string> _unsupportedDataTypeItemIds;
        private readonly ILazy<IProjectManager> _projectManager;
        private IOpcClientServiceIde _opcClientServiceIde;
        private IInformationProgressService _progressServiceIde;
        private ILazy<IFileSettingsService> _fileSettingsService;
        private IImportExportOptions _tagImportOptions;
        private IImportExportOptions _tagsExportOptions;

        #endregion

        #region Constructors

        public OpcClientManager(IControllerBase controller, IDesignerHost designerHost)
            :
            this(controller, designerHost, ServiceContainerCF.GetServiceLazy<IProjectManager>(), ServiceContainerCF.GetServiceLazy<IFileSettingsService>())
        {
        }

        /// <summary>
        /// The column order is fixed: fourteen base columns, then a controller/default-controller
        /// pair for each relevant controller, then Tenant, an optional Public column and three
        /// trailing columns.
        /// </summary>
        public OpcClientManager(IControllerBase controller, IDesignerHost designerHost, ILazy<IProjectManager> projectManager, ILazy<IFileSettingsService> fileSettingsService)
        {
            _projectManager = projectManager;
            _columns = new List<string>();
            _columns.Add("VariableName");
            _columns.Add("AccessRight");
            _columns.Add("ReadExpression");
            _columns.Add("WriteExpression");
            _columns.Add("DataType");
            _columns.Add("GlobalDataType");
            _columns.Add("Gain");
            _columns.Add("Offset");
            _columns.Add("Description");
            _columns.Add("PollGroup");
            _columns.Add("LogToAuditTrail");
            _columns.Add("IndexRegisterNumber");
            _columns.Add("InitialValue");
            _columns.Add("ArraySize");
            _globalDataItemsForExtensionTags = new Dictionary<IDataItem, IGlobalDataItem>();
            _unsupportedDataTypeItemIds = new List<string>();
            _opcClientServiceIde = null;
            _controller = controller;
            _designerHost = designerHost;
            _fileSettingsService = fileSettingsService;

            // The global controller gets one column pair per configured controller, numbered from
            // 1. A single controller gets only its own pair, numbered by its position, so the
            // controller at index 2 gets the pair numbered 3.
            if (controller is IGlobalController)
            {
                for (var i = 0; i < _opcClientService.Controllers.Count(); i++)
                {
                    _columns.Add(string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsConfiguration.ControllerColumn, (i + 1)));
                    _columns.Add(string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsConfiguration.IsDefaultController, (i + 1)));
                }
            }
            else
            {
                var index = _opcClientService.GetIndexOfController(controller.Name);
                _columns.Add(string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsConfiguration.ControllerColumn, (index + 1)));
                _columns.Add(string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsConfiguration.IsDefaultController, (index + 1)));
            }
            _columns.Add("Tenant");
            // The Public column is added only when the feature is activated, so the column count
            // depends on the licensed features.
            if (((IFeatureSecurityService)ServiceContainerCF.GetService<IFeatureSecurityServiceIde>()).IsActivated<TagsPublicColumnFeature>())
            {
                _columns.Add(TextsCommon.Public);
            }

            _columns.Add("CloundEnabled");
            _columns.Add("RemoveAllExportedTags");
            _columns.Add("RemoveUnusedOnController");
        }

        #endregion

        #region Events

        /// <summary>
        /// Begin and end are always raised in pairs around bulk item updates, through try/finally
        /// in both import paths, so listeners can suspend and resume their own refresh work.
        /// </summary>
        public event EventHandler BeginDataUpdate;

        public event EventHandler EndDataUpdate;

        private void OnBeginDataUpdate()
        {
            if (BeginDataUpdate != null)
            {
                // Both events are raised with a null sender.
                BeginDataUpdate(null, EventArgs.Empty);
            }
        }

        private void OnEndDataUpdate()
        {
            if (EndDataUpdate != null)
            {
                EndDataUpdate(null, EventArgs.Empty);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The currently active OpcClientService.
        /// </summary>
        private IOpcClientServiceIde _opcClientService
        {
            // The service is resolved only once it is available; a null result is not cached, so
            // the next access tries again.
            get
            {
                if (_opcClientServiceIde == null)
                    _opcClientServiceIde = ServiceContainerCF.GetServiceSafe<IOpcClientServiceIde>();

                return _opcClientServiceIde;
            }
        }

        /// <summary>
        /// Null when no OPC client service is available, or when its global controller is not a
        /// GlobalController instance.
        /// </summary>
        private GlobalController _globalController
        {
            get
            {
                if (_opcClientService == null)
                    return null;

                return this._opcClientService.GlobalController as GlobalController;
            }
        }

        /// <summary>
        /// Resolved again on every access; nothing is cached.
        /// </summary>
        private static INameCreationService _nameCreationService
        {
            get
            {
                return ServiceContainerCF.GetService<INameCreationService>();
            }
        }

        private IInformationProgressService _progressService
        {
            get
            {
                if (_progressServiceIde == null)
                    _progressServiceIde = ServiceContainerCF.GetService<IInformationProgressService>();

                return _progressServiceIde;
            }
        }

        /// <summary>
        /// Loaded from the user settings on first use and then kept, so the instance that Export
        /// saves is the same one the export service used.
        /// </summary>
        private IImportExportOptions _exportOptions
        {
            get
            {
                var exportOptions = _tagsExportOptions;
                if (exportOptions == null)
                {
                    exportOptions = _tagsExportOptions = _fileSettingsService.Value.LoadUserSettings<TagExportOptions>();
                }
                return exportOptions;
            }
        }

        /// <summary>
        /// Loaded lazily in the same way as the export options; Import saves this instance back
        /// after a successful import.
        /// </summary>
        private IImportExportOptions _importOptions
        {
            get
            {
                var importOptions = _tagImportOptions;
                if (importOptions == null)
                {
                    importOptions = _tagImportOptions = _fileSettingsService.Value.LoadUserSettings<TagImportOptions>();
                }
                return importOptions;
            }
        }

        #endregion

        #region Methods (export)

        /// <summary>
        /// Returns without doing anything if no export service is registered. The settings are
        /// saved only after the export service returns without throwing.
        /// </summary>
        internal void Export(bool isExtensionDevice)
        {
            var exportService = ServiceContainerCF.GetServiceSafe<IExportService>();
            if (exportService == null)
                return;

            var dataItemBases = _controller.DataItemBases.OfType<IDataItemBase>().ToList();

            try
            {
                FillGlobalDataItemLookup();
                var tagInfos = FormatTagInfoLinesForExport(dataItemBases);
                exportService.Export(tagInfos,
                    _columns.ToArray(),
                    _exportOptions,
                    isExtensionDevice);
                _fileSettingsService.Value.SaveUserSettings(_exportOptions);
            }
            finally
            {
                // The lookup is filled just before formatting and cleared right after, so each export
                // sees the current global tags. It is cleared even if filling or the export throws.
                ClearGlobalDataItemLookup();
            }
        }

        /// <summary>
        /// Only the first sub-item of each global tag is indexed. Dictionary.Add throws if a data
        /// item belongs to two tags; Export's finally still clears the lookup in that case.
        /// </summary>
        private void FillGlobalDataItemLookup()
        {
            foreach (var globalDataItem in _opcClientService.GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.All))
            {
                foreach (var dataItem in globalDataItem[0].DataItems)
                {
                    _globalDataItemsForExtensionTags.Add(dataItem, globalDataItem);
                }
            }
        }

        private void ClearGlobalDataItemLookup()
        {
            _globalDataItemsForExtensionTags.Clear();
        }

        /// <summary>
        /// The first kind found decides the path: if any entry is an IDataItem, the whole list goes
        /// to the data-item path; otherwise, if any entry is a global tag, it goes to the global
        /// path. An empty list gives an empty result.
        /// </summary>
        private List<DataItemImportInfo> FormatTagInfoLinesForExport(List<IDataItemBase> itemEntries)
        {
            if (itemEntries.OfType<IDataItem>().Any())
                return CreateTagInfosFromDataItems(itemEntries);

            if (itemEntries.OfType<IGlobalDataItem>().Any())
                return CreateTagInfosFromGlobalDataItems(itemEntries);

            return new List<DataItemImportInfo>();
        }

        private List<DataItemImportInfo> CreateTagInfosFromDataItems(List<IDataItemBase> itemEntries)
        {
            // The project GUID is read once here so that every row compares against the same value
            // when only extension tags may be exported.
            Guid projectGuid = _projectManager.Value.Project.Guid;
            var exportOnlyExtensionTagsFeature = ((IFeatureSecurityService)ServiceContainerCF.GetService<IFeatureSecurityServiceIde>()).IsActivated<ExportOnlyExtensionTagsFeature>();
            var tagInfos = new List<DataItemImportInfo>();

            foreach (IDataItem dataItem in itemEntries)
            {
                var tagInfo = CreateTagInfo(dataItem, _controller.Name, projectGuid, exportOnlyExtensionTagsFeature);
                if (tagInfo != null)
                    tagInfos.Add(tagInfo);
            }

            return tagInfos;
        }

        /// <summary>
        /// Returns null to skip the item when it has no global tag in the lookup, when it belongs
        /// to another controller, when its tag is exactly a SystemDataItem, or when only extension
        /// tags are exported and the tag comes from another project.
        /// </summary>
        private DataItemImportInfo CreateTagInfo(IDataItem dataItem, string controllerName, Guid projectGuid, bool exportOnlyExtensionTags)
        {
            var globalDataItem = FindGlobalDataItem(dataItem);
            if (globalDataItem == null)
                return null;

            if (dataItem.DataSourceContainer.Name != controllerName)
                return null;

            if (globalDataItem.GetType() == typeof(SystemDataItem))
                return null;

            if (exportOnlyExtensionTags && globalDataItem.ProjectGuid != projectGuid)
                return null;

            return DataItemImportExportHelper.CreateDataItemImportInfo(globalDataItem, dataItem);
        }

        private IGlobalDataItem FindGlobalDataItem(IDataItem dataItem)
        {
            IGlobalDataItem globalDataItem = null;
            _globalDataItemsForExtensionTags.TryGetValue(dataItem, out globalDataItem);
            return globalDataItem;
        }

        /// <summary>
        /// Each row gets a dictionary keyed by controller position, 0 to n-1 in the order of the
        /// service's controllers, with a null value where the tag has no item on that controller.
        /// </summary>
        private List<DataItemImportInfo> CreateTagInfosFromGlobalDataItems(List<IDataItemBase> itemEntries)
        {
            Guid projectGuid = ServiceContainerCF.GetServiceSafe<IProjectManager>().Project.Guid;
            var exportOnlyExtensionTagsFeature = ((IFeatureSecurityService)ServiceContainerCF.GetService<IFeatureSecurityServiceIde>()).IsActivated<ExportOnlyExtensionTagsFeature>();
            var tagInfos = new List<DataItemImportInfo>();
            var controllerNames = GetControllerNames();

            foreach (IGlobalDataItem globalDataItem in itemEntries)
            {
                if (globalDataItem.GetType() == typeof(SystemDataItem))
                    continue;

                if (exportOnlyExtensionTagsFeature && globalDataItem.ProjectGuid != projectGuid)
                    continue;

                IDictionary<int, IDataItem> dataItems = new Dictionary<int, IDataItem>();
                for (int i = 0; i < controllerNames.Count; i++)
                {
                    IDataItem controllerDataItem = null;
                    // The break after the inner loop limits the search to the first sub-item, so
                    // data items in later sub-items are never matched to a controller here.
                    foreach (var subItem in globalDataItem.GlobalDataSubItems)
                    {
                        foreach (var dataItem in subItem.DataItems)
                        {
                            if (dataItem.DataSourceContainer.Name == controllerNames[i])
                            {
                                controllerDataItem = dataItem;
                                break;
                            }
                        }
                        break;
                    }
                    dataItems.Add(i, controllerDataItem);
                }
                tagInfos.Add(DataItemImportExportHelper.CreateDataItemImportInfo(globalDataItem, dataItems));
            }

            return tagInfos;
        }

        private IList<string> GetControllerNames()
        {
            return _opcClientService.Controllers.Select(x => x.Name).ToList();
        }

        #endregion

        #region Methods (import)

        /// <summary>
        /// Returns false if no import service is registered or if the service returns no imported
        /// tags; in both cases nothing in the project is changed. Otherwise the order is: register
        /// the driver's import modules, snapshot the existing tags, run the import, unregister the
        /// modules, save the options, remove unused tags, create the new items, then update the
        /// existing tags.
        /// </summary>
        internal bool Import(string folder, IImportTagsSettings optionsToUse)
        {
            var importService = ServiceContainerCF.GetServiceSafe<IImportService>();
            if (importService == null)
                return false;

            RegisterImportModules();

            IList<DataItemImportInfo> existingTagInfos;
            using (_progressService.BeginTask(TextsIde.PreparingImport, false, null, true))
            {
                // The snapshot of existing tags is taken before the import dialog runs, so the
                // merge compares against the state at this point.
                existingTagInfos = GetExistingTagInfos();
            }

            var importManager = new ImportManagerImpl(typeof(DataItemImportInfo));

            // ValidateProperty is passed as the per-row validation callback. The second element of
            // the returned tuple is not used.
            var (importedTags, _, importResultCount, showResults, unusedTagInfos, verifiedUnusedTagInfos) = importService.Import(
                existingTagInfos,
                _columns.ToArray(),
                importManager,
                folder,
                ValidateProperty,
                optionsToUse,
                _importOptions,
                null,
                null,
                null);

            UnregisterImportModules();

            if (importedTags == null)
                return false;

            _fileSettingsService.Value.SaveUserSettings(_importOptions);
            HandleUnusedTags(optionsToUse, verifiedUnusedTagInfos, unusedTagInfos);

            // The lookup is built after unused tags are removed, so removed items are not offered
            // for reuse when items are created.
            var dataItemsByTagName = GetDataItemsByTagName();
            using (_progressService.BeginTask(TextsIde.UpdateNewlyCreatedDataItems, false, null, true))
            {
                var (createdItems, creationErrors) = DataItemImportExportHelper.CreateDataItemsFromDataItemInfo(importedTags, dataItemsByTagName, _controller);

                OnBeginDataUpdate();
                try
                {
                    // Created items are added inside the begin/end pair; the finally makes sure
                    // EndDataUpdate is raised even if adding throws.
                    AddCreatedItemsToOpcClientService(createdItems, _controller);
                }
                finally
                {
                    OnEndDataUpdate();
                }

                var updateErrors = UpdateExistingGlobalDataItems(importedTags, dataItemsByTagName);
                var errors = creationErrors.Concat(updateErrors).ToList();
                if (showResults)
                {
                    importService.AppendToImportLog(errors);
                    // Counts imported rows that modify an existing item, minus the updates that
                    // failed. For example, 10 modifying rows with 2 update errors plus 3 created
                    // items give 11 in the results.
                    var modifiedCount = importedTags.Count(DataItemImportExportHelper.IsModifyingExistingItem) - updateErrors.Count;
                    importService.ShowImportResults(createdItems.Count + modifiedCount, importResultCount, false);
                }
            }

            return true;
        }

        /// <summary>
        /// Removing all unused tags takes precedence and uses the unverified list. Removal per
        /// controller does nothing when neither a controller index nor a default index is set (both
        /// -1). Otherwise it uses the list confirmed in the verification dialog if that dialog is
        /// enabled, or the unverified list if not.
        /// </summary>
        private void HandleUnusedTags(IImportTagsSettings optionsToUse, IList<DataItemImportInfo> verifiedUnusedTagInfos, IList<DataItemImportInfo> unusedTagInfos)
        {
            if (optionsToUse.RemoveAllUnusedTags)
            {
                RemoveUnusedTags(unusedTagInfos, optionsToUse);
                return;
            }

            if (optionsToUse.RemoveUnusedItemsOnController)
            {
                if (optionsToUse.ControllerIndex == -1 && optionsToUse.DefaultControllerIndex == -1)
                    return;

                if (optionsToUse.UseVerificationDialog)
                {
                    RemoveUnusedTags(verifiedUnusedTagInfos, optionsToUse);
                    return;
                }

                RemoveUnusedTags(unusedTagInfos, optionsToUse);
            }
        }

        private List<DataItemImportInfo> GetExistingTagInfos()
        {
            var tagInfos = new List<DataItemImportInfo>();
            // The collection is copied with ToList before iterating, and each tag gets one entry
            // per controller, built by GetDataItemsPerController.
            foreach (IGlobalDataItem globalDataItem in ((IControllerBase)_globalController).DataItemBases.ToList())
            {
                var dataItems = GetDataItemsPerController(globalDataItem);
                tagInfos.Add(DataItemImportExportHelper.CreateDataItemImportInfo(globalDataItem, dataItems));
            }
            return tagInfos;
        }

        /// <summary>
        /// Keys follow the order of the service's controllers, 0 to n-1, and a controller without
        /// an item for this tag maps to null. With three controllers and an item only on the
        /// second, the result is {0:null, 1:item, 2:null}.
        /// </summary>
        private IDictionary<int, IDataItem> GetDataItemsPerController(IGlobalDataItem globalDataItem)
        {
            IDictionary<int, IDataItem> dataItems = new Dictionary<int, IDataItem>();
            foreach (var controller in _opcClientService.Controllers)
            {
                var dataItem = FindDataItemOfController(globalDataItem, controller);
                dataItems.Add(dataItems.Count, dataItem);
            }
            return dataItems;
        }

        /// <summary>
        /// Only the first sub-item is searched. The result is null if none of its items are in the
        /// controller's collection, or if the match is not an IDataItem.
        /// </summary>
        private IDataItem FindDataItemOfController(IGlobalDataItem globalDataItem, IDataSourceContainer controller)
        {
            foreach (IDataItemBase dataItem in globalDataItem[0].DataItems)
            {
                if (controller.DataItemBases.Contains(dataItem))
                    return dataItem as IDataItem;
            }
            return null;
        }

        /// <summary>
        /// Groups by tag name the data items of every sub-item that sit on a known controller,
        /// matched by container name. Tags with no such items get no key at all.
        /// </summary>
        private Dictionary<string, IList<IDataItemBase>> GetDataItemsByTagName()
        {
            var dataItemsByTagName = new Dictionary<string, IList<IDataItemBase>>();
            foreach (IGlobalDataItem globalDataItem in ((IControllerBase)_globalController).DataItemBases)
            {
                foreach (var subItem in globalDataItem.GlobalDataSubItems)
                {
                    foreach (var dataItem in subItem.DataItems)
                    {
                        foreach (var controller in _opcClientService.Controllers)
                        {
                            if (dataItem.DataSourceContainer.Name == controller.Name)
                            {
                                if (!dataItemsByTagName.ContainsKey(globalDataItem.Name))
                                    dataItemsByTagName.Add(globalDataItem.Name, new List<IDataItemBase>());

                                dataItemsByTagName[globalDataItem.Name].Add(dataItem);
                            }
                        }
                    }
                }
            }
            return dataItemsByTagName;
        }

        /// <summary>
        /// A null or empty list is a no-op. Each item chosen is removed through
        /// RemoveDataItemBasedOnIFace, using this manager's controller as the fallback container.
        /// </summary>
        private void RemoveUnusedTags(IList<DataItemImportInfo> tagInfos, IImportTagsSettings optionsToUse)
        {
            if (tagInfos == null || !tagInfos.Any())
                return;

            foreach (var dataItemBase in GetTagsToRemove(tagInfos, optionsToUse))
            {
                RemoveDataItemBasedOnIFace(dataItemBase, _controller);
            }
        }

        /// <summary>
        /// Rows are matched to current global tags by name; rows with no matching tag and rows
        /// whose tag is a SystemDataItem are skipped. The whole global tag is queued, even in
        /// per-controller mode, where a tag is removed only if its row has a non-null item at the
        /// chosen controller index (ControllerIndex, or DefaultControllerIndex when that is -1).
        /// </summary>
        private IEnumerable<IDataItemBase> GetTagsToRemove(IList<DataItemImportInfo> tagInfos, IImportTagsSettings optionsToUse)
        {
            IList<IDataItemBase> tagsToRemove = new List<IDataItemBase>();
            var globalDataItems = GetGlobalDataItemsByName();
            // With no global tags at all, nothing can match, so the empty list is returned at
            // once.
            if (globalDataItems.Count <= 0)
                return tagsToRemove;

            foreach (var tagInfo in tagInfos)
            {
                if (!globalDataItems.ContainsKey(tagInfo.Name) || globalDataItems[tagInfo.Name] is SystemDataItem)
                    continue;

                if (optionsToUse.RemoveAllUnusedTags)
                {
                    tagsToRemove.Add(globalDataItems[tagInfo.Name]);
                }
                else if (optionsToUse.RemoveUnusedItemsOnController)
                {
                    int index = optionsToUse.ControllerIndex;
                    if (index == -1)
                        index = optionsToUse.DefaultControllerIndex;
                    IDataItem dataItemFromContainer;
                    if (tagInfo.DataItems.TryGetValue(index, out dataItemFromContainer) && dataItemFromContainer != null)
                        tagsToRemove.Add(globalDataItems[tagInfo.Name]);
                }
                else
                {
                    tagsToRemove.Add(globalDataItems[tagInfo.Name]);
                }
            }
            return tagsToRemove;
        }

        private IDictionary<string, IGlobalDataItem> GetGlobalDataItemsByName()
        {
            // ToDictionary throws if two global tags share a name.
            return _opcClientService.GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.All).ToDictionary(x => x.Name);
        }

        /// <summary>
        /// Global tags are removed from the global controller. Any other item is removed from the
        /// given controller, but only if that controller is a data source container. Items coming
        /// from GetTagsToRemove are always global tags.
        /// </summary>
        private void RemoveDataItemBasedOnIFace(IDataItemBase dataItemBase, IControllerBase controller)
        {
            if (dataItemBase is IGlobalDataItem)
            {
                ((IControllerBase)_globalController).RemoveDataItem(dataItemBase);
                return;
            }

            if (controller is IDataSourceContainer)
                controller.RemoveDataItem(dataItemBase);
        }

        /// <summary>
        /// The name lookup is taken once before the loop. Each created item first replaces an
        /// existing global tag of the same name, and each step shows its own progress text, such as
        /// "(2/5)".
        /// </summary>
        private void AddCreatedItemsToOpcClientService(IEnumerable<IDataItemBase> createdItems, IControllerBase controller)
        {
            var globalDataItems = GetGlobalDataItemsByName();
            int current = 1;
            int total = createdItems.Count();

            foreach (var dataItemBase in createdItems)
            {
                using (_progressService.BeginTask(string.Format("{0} ({1}/{2})", TextsIde.UpdateNewlyCreatedDataItems, current, total), false, null, true))
                {
                    RemoveExistingGlobalDataItem(globalDataItems, dataItemBase);
                    AddDataItemToOpcClientService(dataItemBase);
                }
                current++;
            }
        }

        /// <summary>
        /// Removes the tag directly from the global controller's GlobalDataItems collection, and
        /// returns the removed tag, or null if no tag had that name.
        /// </summary>
        private IGlobalDataItem RemoveExistingGlobalDataItem(IDictionary<string, IGlobalDataItem> globalDataItems, IDataItemBase dataItemBase)
        {
            IGlobalDataItem existingItem = null;
            if (globalDataItems.TryGetValue(dataItemBase.Name, out existingItem))
            {
                _globalController.GlobalDataItems.Remove(existingItem);
            }
            return existingItem;
        }

        /// <summary>
        /// For a global tag, a new tag of the same runtime type is created, using the item ID of
        /// the first data item in sub-item 0 (or "" if there is none). That sub-item is cleared,
        /// scaling and size values are copied from the first item, and then every source item is
        /// attached. A plain data item gets a new global tag named after it, and is attached to it
        /// directly.
        /// </summary>
        private void AddDataItemToOpcClientService(IDataItemBase dataItemBase)
        {
            if (dataItemBase == null)
                return;

            IGlobalDataItem addedGlobalDataItem;
            var sourceGlobalDataItem = dataItemBase as IGlobalDataItem;
            if (sourceGlobalDataItem != null)
            {
                IDataItem firstDataItem = null;
                if (sourceGlobalDataItem[0].DataItems.Count > 0)
                    firstDataItem = sourceGlobalDataItem[0].DataItems[0];

                string itemId = firstDataItem != null ? firstDataItem.ItemID : "";
                addedGlobalDataItem = _opcClientService.AddNewDataItem(dataItemBase.GetType(), dataItemBase.Name, itemId, _globalController) as IGlobalDataItem;
                if (addedGlobalDataItem == null)
                    return;

                // Clears any data items the service attached while creating the tag, so only the
                // source items end up in sub-item 0.
                addedGlobalDataItem[0].DataItems.Clear();
                CopyDataItemProperties(addedGlobalDataItem, firstDataItem);
                for (int i = 0; i < sourceGlobalDataItem[0].DataItems.Count; i++)
                {
                    AddDataItemToSubItem(sourceGlobalDataItem[0].DataItems[i], addedGlobalDataItem);
                }
                return;
            }

            var dataItem = dataItemBase as IDataItem;
            // This branch assumes a non-global item is an IDataItem, because ItemID is read from
            // the cast result.
            addedGlobalDataItem = _opcClientService.AddNewDataItem(dataItemBase.Name, dataItem.ItemID, _globalController) as IGlobalDataItem;
            if (addedGlobalDataItem == null)
                return;

            CopyDataItemProperties(addedGlobalDataItem, dataItem);
            AddDataItemToSubItem(dataItem, addedGlobalDataItem);
        }

        private static void AddDataItemToSubItem(IDataItem dataItem, IGlobalDataItem globalDataItem)
        {
            globalDataItem[0].AddDataItem(dataItem);
        }

        /// <summary>
        /// Copies only size, audit-trail flag, index register, gain and offset; a null source
        /// leaves the tag unchanged.
        /// </summary>
        private void CopyDataItemProperties(IGlobalDataItem item, IDataItem sourceItem)
        {
            if (sourceItem == null)
                return;

            item.Size = sourceItem.Size;
            item.LogToAuditTrail = sourceItem.LogToAuditTrail;
            item.IndexRegisterNumber = sourceItem.IndexRegisterNumber;
            item.Gain = sourceItem.Gain;
            item.Offset = sourceItem.Offset;
        }

        private void SetGlobalDataItemByGlobalDataItemInfo(IGlobalDataItem dataItemIn, DataItemImportInfo info)
        {
            // An exception from the DataType setter is swallowed, so the remaining properties are
            // still applied when the imported type is rejected.
            try
            {
                dataItemIn.DataType = info.DataType;
            }
            catch (Exception)
            {
            }
            dataItemIn.GlobalDataType = info.GlobalDataType;

            dataItemIn.AccessRight = info.AccessRight;
            dataItemIn.Description = info.Description;
            dataItemIn.ReadExpression = info.ReadExpression;
            dataItemIn.WriteExpression = info.WriteExpression;
            dataItemIn.IndexRegisterNumber = info.IndexRegisterNumber;
            dataItemIn.LogToAuditTrail = info.LogToAuditTrail;
            dataItemIn.Gain = info.Gain;
            dataItemIn.Offset = info.Offset;
            dataItemIn.Size = info.Size;
            dataItemIn.ArraySize = info.ArraySize;
            dataItemIn.IsPublic = info.IsPublic;

            // A named poll group that does not exist leaves PollGroup null, because FirstOrDefault
            // returns null; an empty name selects the first poll group.
            if (!string.IsNullOrEmpty(info.PollGroupName))
                dataItemIn.PollGroup = _globalController.PollGroups.Where(t => t.Name == info.PollGroupName).FirstOrDefault();
            else
                dataItemIn.PollGroup = _globalController.PollGroups.FirstOrDefault();

            dataItemIn.AlwaysActive = info.AlwaysActive;
            dataItemIn.InitialValue = info.InitialValue;
            dataItemIn.NonVolatile = info.NonVolatile;

            var visibility = info.IsOpcVisible;
            // The OPC visibility extender property is written only when the row carries a value;
            // otherwise the current setting stays.
            if (visibility.HasValue)
                ExposureExtenderProvider.SetExtendedPropertyValue(dataItemIn, "IsOpcVisible", info.IsOpcVisible.Value);
        }

        /// <summary>
        /// Each current global tag is matched to the first imported row with the same name. For Add
        /// or Update rows, the data items are created or updated, then the properties and
        /// per-controller access rights are set. If that throws, the message goes into the returned
        /// error list and is logged.
        /// </summary>
        private IList<string> UpdateExistingGlobalDataItems(IList<DataItemImportInfo> importedTags, Dictionary<string, IList<IDataItemBase>> dataItemsByTagName)
        {
            var dataItemBases = ((IControllerBase)_globalController).DataItemBases.ToList();
            IList<string> errors = new List<string>();

            // The foreach casts each item to the concrete GlobalDataItem type.
            foreach (GlobalDataItem globalDataItem in dataItemBases)
            {
                foreach (var tagInfo in importedTags)
                {
                    if (globalDataItem.Name != tagInfo.Name)
                        continue;

                    if (((IImportMergeInfo)tagInfo).MergeAction == MergeAction.Add || ((IImportMergeInfo)tagInfo).MergeAction == MergeAction.Update)
                    {
                        try
                        {
                            DataItemImportExportHelper.CreateDataItemsInGlobalDataItem(_controller, tagInfo, globalDataItem, dataItemsByTagName, false);
                            SetGlobalDataItemByGlobalDataItemInfo(globalDataItem, tagInfo);
                            SetGlobalDataItemsByDataItemInfo(globalDataItem, tagInfo);
                            break;
                        }
                        catch (Exception exception)
                        {
                            errors.Add(string.Format(TextsIde.InvalidTagImportItemIgnored, exception.Message, globalDataItem.DisplayName));
                            _log.Error(string.Format("Error in Tag {0}", globalDataItem.DisplayName), exception);
                        }
                    }

                    // Rows with other merge actions, and failed Add or Update rows, still get the
                    // tag properties set here. Access rights are copied only when the manager's
                    // controller is not a single data source container.
                    SetGlobalDataItemByGlobalDataItemInfo(globalDataItem, tagInfo);
                    if (!(_controller is IDataSourceContainer))
                    {
                        SetGlobalDataItemsByDataItemInfo(globalDataItem, tagInfo);
                    }
                    break;
                }
            }

            return errors;
        }

        /// <summary>
        /// For each item in sub-item 0, the position of its controller is found by name and the
        /// access right at that position is copied. With controllers [A, B] and rights [R, RW], the
        /// item on B gets RW. Positions beyond the end of the rights list are skipped.
        /// </summary>
        private void SetGlobalDataItemsByDataItemInfo(IGlobalDataItem dataItemCurrent, DataItemImportInfo tagInfo)
        {
            foreach (var dataItem in dataItemCurrent[0].DataItems)
            {
                for (int p = 0; p < _opcClientService.Controllers.Count(); p++)
                {
                    if (dataItem.DataSourceContainer.Name == _opcClientService.Controllers[p].Name &&
                        p < tagInfo.AccessRights.Count)
                    {
                        dataItemCurrent.AccessRights[dataItem.DataSourceContainer.Name] = tagInfo.AccessRights[p];
                    }
                }
            }
        }

        /// <summary>
        /// Its signature matches the per-row validation callback used by the import service. For
        /// the global controller, each controller column present in the row must pass the scale
        /// rule, the address check against that controller and the poll-group check; missing
        /// columns are skipped. For a single controller, only its own column is checked, and a
        /// missing column counts as valid.
        /// </summary>
        private bool ValidateProperty(ref Dictionary<string, string> info, ref string errorMessage, string validationRule)
        {
            var deviceCount = _opcClientService.Controllers.Count();
            string address;

            if (_controller is IGlobalController)
            {
                for (int i = 0; i < deviceCount; i++)
                {
                    if (!info.TryGetValue(string.Format(TextsCommon.ControllerName, i + 1), out address))
                        continue;

                    if (!ValidateScaleProperty(address, validationRule))
                        return false;

                    if (!ValidateAddress(address, ref errorMessage, _opcClientService.Controllers[i], info))
                        return false;

                    if (!ValidatePollGroup(info))
                        return false;
                }
                return true;
            }

            var devIndex = _opcClientService.GetIndexOfController(_controller.Name);
            string colName;
            // A controller that the service does not list falls back to the generic Controller
            // column name.
            if (devIndex < 0)
                colName = Columns.Controller;
            else
                colName = string.Format(TextsCommon.ControllerName, devIndex + 1);

            if (!info.TryGetValue(colName, out address))
                return true;

            if (!ValidateScaleProperty(address, validationRule))
                return false;

            return ValidateAddress(address, ref errorMessage, _controller as IDataSourceContainer, info);
        }

        /// <summary>
        /// An empty or missing poll group passes. Otherwise the check fails if a global tag has
        /// that name and the protectable item service reports it as not enabled.
        /// </summary>
        private bool ValidatePollGroup(Dictionary<string, string> info)
        {
            string pollGroupName;
            info.TryGetValue(Columns.PollGroup, out pollGroupName);

            if (string.IsNullOrEmpty(pollGroupName))
            {
                return true;
            }

            ILazy<IProtectableItemServiceIde> protectableItemService = ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>();

            return !_globalController.GlobalDataItems.Any(x =>
            {
                if (x.Name == pollGroupName)
                {
                    return !protectableItemService.Value.IsEnabled(x as IProtectableItem);
                }
                return false;
            });
        }

        private bool ValidateScaleProperty(string val, string validationRule)
        {
            return ImportRulesTranslator.IsValidAccordingToRule(validationRule, val);
        }

        /// <summary>
        /// A null container rejects the address, while a controller that cannot be reached accepts
        /// it without checking. If the driver's ValidateIO fails, the error message names the
        /// address and the driver module name from the row.
        /// </summary>
        private static bool ValidateAddress(string address, ref string errorMessage, IDataSourceContainer deviceBase, Dictionary<string, string> info)
        {
            if (deviceBase == null)
                return false;

            if (!deviceBase.IsControllerAccessible)
                return true;

            string valid = null;
            if (!deviceBase.DataSource.ValidateIO(address, out valid))
            {
                var deviceType = string.Empty;
                info.TryGetValue(TextsCommon.DriverModulename, out deviceType);
                errorMessage = String.Format(TextsIde.InvalidAddressItemRemoved, address, deviceType);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only a data source container with a driver object has import modules; the modules found
        /// are added to the import service's list.
        /// </summary>
        private ArrayList RegisterImportModules()
        {
            var importService = ServiceContainerCF.GetServiceSafe<IImportService>() as IImportManagerService;
            if (importService == null)
                return null;

            var dataSourceContainer = _controller as IDataSourceContainer;
            if (dataSourceContainer == null)
                return null;

            object driverObject = dataSourceContainer.DriverObject;
            if (driverObject == null)
                return null;

            var detectedModules = new Interop.ImportModuleManager.ImportModuleManager().GetImportModules(driverObject);

            foreach (IImportModule module in detectedModules)
            {
                importService.ImportModules.Add(module);
            }

            return detectedModules;
        }

        /// <summary>
        /// Clears the module list and sets it to null, whatever modules were registered before.
        /// </summary>
        private void UnregisterImportModules()
        {
            var importService = ServiceContainerCF.GetServiceSafe<IImportService>() as IImportManagerService;

            if (importService != null)
            {
                if (importService.ImportModules != null)
                {
                    importService.ImportModules.Clear();
                    importService.ImportModules = null;
                }
            }
        }

        #endregion

        #region Methods (structured tags)

        /// <summary>
        /// Runs the structured import with data types included. Then, if requested, removes the
        /// stale data items described below.
        /// </summary>
        internal void ImportTagsFromElements(IPrimitiveReference[] references, IGlobalController globalController, char separator, bool deleteInControllerNotInImportSource)
        {
            ImportStructuredTags(references, globalController, separator, true);
            if (!deleteInControllerNotInImportSource)
                return;

            // Data items of this controller whose tag is not among the imported references are
            // detached from their tag and removed from the controller; the tags themselves stay.
            var importedNames = new HashSet<string>(references.Select(x => x.Name));
            foreach (var globalDataItem in globalController.DataItemBases.OfType<IGlobalDataItem>().Where(x => !importedNames.Contains(x.Name)).ToList())
            {
                foreach (var subItem in globalDataItem.GlobalDataSubItems)
                {
                    foreach (var dataItem in subItem.DataItems.Where(IsOnCurrentController).ToList())
                    {
                        subItem.DataItems.Remove(dataItem);
                        _controller.RemoveDataItem(dataItem);
                    }
                }
            }
        }

        /// <summary>
        /// ToDictionary throws if two references share a name. Each reference becomes one row with
        /// its name, its address formatted with the given separator, and, if requested, a readable
        /// data type name. The rows are merged with Overwrite against the global controller's
        /// items.
        /// </summary>
        internal void ImportStructuredTags(IPrimitiveReference[] references, IGlobalController globalController, char separator, bool includeDataType)
        {
            var referencesByName = references.ToDictionary(x => x.Name);

            IImportService importService = ServiceContainerCF.GetServiceSafe<IImportService>();
            if (importService == null)
                return;

            var dataItemBases = globalController.DataItemBases.ToList();

            var tagInfo = referencesByName.Values.Select(x =>
            {
                var entry = new Dictionary<string, string>();
                entry.Add(Columns.ExportName, x.Name);
                entry.Add(Columns.Address, x.AddressDescriptor.GetIxControlAddress(separator));
                if (includeDataType)
                {
                    entry.Add(Columns.DataType, BEDATATYPENameConverter.DataTypeToFriendlyName(x.ReferenceType));
                }
                return entry;
            }).ToArray();

            var importManager = new ImportManagerImpl(typeof(DataItem));
            var mergeAction = MergeAction.Overwrite;
            var mergeInfo = importService.Import(dataItemBases, tagInfo, importManager, mergeAction);
            // A null merge result ends the import before any update events are raised.
            if (mergeInfo == null)
                return;

            _unsupportedDataTypeItemIds.Clear();
            OnBeginDataUpdate();
            try
            {
                foreach (var info in mergeInfo.ImportedItems)
                {
                    var globalDataItem = info as IGlobalDataItem;
                    if (globalDataItem != null)
                    {
                        UpdateGlobalDataItemCallBack(globalDataItem, tagInfo, referencesByName[globalDataItem.Name]);
                    }
                    else
                    {
                        var current = info as IDataItem;
                        if (current != null)
                        {
                            // A renamed data item is looked up by its name in the rename map, so
                            // the reference is found under the name it had in the import source.
                            var name = (mergeInfo.RenameMapping.ContainsKey(current.Name) ? mergeInfo.RenameMapping[current.Name] : current.Name);
                            UpdateDataItemCallBack(globalController, _controller, current, referencesByName[name]);
                        }
                    }
                }
            }
            finally
            {
                OnEndDataUpdate();
            }

            if (_unsupportedDataTypeItemIds.Any())
            {
                ShowUnsupportedDataTypesMessage();
            }
        }

        private void ShowUnsupportedDataTypesMessage()
        {
            var messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceIde>();
            var message = new StringBuilder();
            message.AppendLine(TextsIde.ErrorMessageOnImportOfTagsWithUnsupportedDataTypes);
            message.AppendLine(string.Empty);
            foreach (var itemId in _unsupportedDataTypeItemIds)
            {
                message.AppendLine(itemId);
            }
            messageBoxService.Show(message.ToString(), TextsIde.ImportDialog_WindowTitleTags, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
        }

        /// <summary>
        /// Every row whose name matches updates this controller's data item address, or, if the tag
        /// has no item on this controller, creates one whose name and item ID are both the address.
        /// The reference's address descriptor and access right are applied afterwards.
        /// </summary>
        private void UpdateGlobalDataItemCallBack(IGlobalDataItem globalDataItem, IEnumerable<Dictionary<string, string>> tagInfo, IPrimitiveReference reference)
        {
            foreach (var entry in tagInfo)
            {
                if (entry[Columns.ExportName] != globalDataItem.Name)
                    continue;

                string address = entry[Columns.Address];
                var dataItem = globalDataItem[0].DataItems.FirstOrDefault(IsOnCurrentController);
                if (dataItem != null)
                {
                    if (dataItem.ItemID != address)
                        dataItem.ItemID = address;
                }
                else
                {
                    AddDataItemToGlobalDataItem(globalDataItem, _controller, address, address, default(BEDATATYPE));
                }
            }
            ApplyPrimitiveReference(globalDataItem, reference);
        }

        /// <summary>
        /// Throws ArgumentException when the service creates no item for the item ID. If the
        /// created item has an undefined data type, its ID is recorded, and both the item and the
        /// whole global tag are removed instead of being linked.
        /// </summary>
        private void AddDataItemToGlobalDataItem(IGlobalDataItem globalDataItem, IControllerBase controller, string name, string itemId, BEDATATYPE dataType)
        {
            var dataItem = _opcClientService.AddNewDataItem(name, itemId, _controller, DefaultOPCTagPropertyValues.LogToAuditTrail, DefaultOPCTagPropertyValues.SetToZero, DefaultOPCTagPropertyValues.FixedValue, dataType, HardCodedOPCUAPropertyValuesToBeReplaced.AccessRights) as IDataItem;
            if (dataItem == null)
            {
                throw new ArgumentException(string.Format(TextsIde.IsNotAValidAddress, itemId));
            }

            if (IsUnsupportedDataType(dataItem))
            {
                _unsupportedDataTypeItemIds.Add(dataItem.ItemID);
                RemoveDataItemAndGlobalDataItem(dataItem, globalDataItem);
                return;
            }

            globalDataItem[0].AddDataItem(dataItem);
        }

        private static bool IsUnsupportedDataType(IDataItem dataItem)
        {
            return !Enum.IsDefined(typeof(BEDATATYPE), dataItem.DataType);
        }

        /// <summary>
        /// Removes the data item from its own container and the tag from the controller that owns
        /// it.
        /// </summary>
        private static void RemoveDataItemAndGlobalDataItem(IDataItem dataItem, IGlobalDataItem globalDataItem)
        {
            dataItem.DataSourceContainer.RemoveDataItem(dataItem);
            globalDataItem.Controller.RemoveDataItem(globalDataItem);
        }

        /// <summary>
        /// Every imported plain data item gets a new GlobalDataItem named after it, added to the
        /// global controller before the new data item is attached.
        /// </summary>
        private void UpdateDataItemCallBack(IGlobalController globalController, IControllerBase controller, IDataItem dataItem, IPrimitiveReference reference)
        {
            var globalDataItem = new GlobalDataItem();
            globalDataItem.Name = dataItem.Name;
            globalController.AddDataItem(globalDataItem);
            AddDataItemToGlobalDataItem(globalDataItem, controller, dataItem.Name, dataItem.ItemID, dataItem.DataType);
            ApplyPrimitiveReference(globalDataItem, reference);
        }

        private static void ApplyPrimitiveReference(IGlobalDataItem globalDataItem, IPrimitiveReference reference)
        {
            globalDataItem.AddressDescriptor = reference.AddressDescriptor;
            globalDataItem.AccessRight = reference.AccessRight;
        }

        /// <summary>
        /// Compares controller names, so two containers with the same name both count as this
        /// controller.
        /// </summary>
        private bool IsOnCurrentController(IDataItem dataItem)
        {
            return dataItem.DataSourceContainer.Name == _controller.Name;
        }

        #endregion

        #region Methods (names)

        /// <summary>
        /// The whole operation runs in one designer transaction. It is cancelled and false is
        /// returned when the name already exists, when adding throws (the message is shown to the
        /// user), or when an item with an item ID did not connect, in which case the item is also
        /// taken out of the container and the controller.
        /// </summary>
        internal bool AddDataItem(IDataItemBase dataItemBase, string name, string itemId)
        {
            using (DesignerTransaction transaction = _designerHost.CreateTransaction("Add " + dataItemBase.Name))
            {
                var dataItem = dataItemBase as IDataItem;
                if (dataItem != null && !string.IsNullOrEmpty(itemId))
                {
                    dataItem.ItemID = itemId;
                }

                // Name fallback order: the given name, then a name derived from the item ID (an
                // exception becomes null), then a generated default name if the result is still
                // not valid.
                string validName = name;
                if (string.IsNullOrEmpty(validName))
                {
                    try
                    {
                        validName = GetValidName(itemId);
                    }
                    catch (Exception)
                    {
                        validName = null;
                    }
                }

                if (!IsValidName(validName))
                {
                    validName = CreateName(typeof(DataItem));
                }

                try
                {
                    _designerHost.Container.Add(dataItemBase, validName);
                    _controller.AddDataItem(dataItemBase);
                }
                catch (NameAlreadyExistsException)
                {
                    transaction.Cancel();
                    return false;
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                    transaction.Cancel();
                    return false;
                }

                if (dataItem != null && !dataItem.Connected && !string.IsNullOrEmpty(itemId))
                {
                    transaction.Cancel();
                    _designerHost.Container.Remove(dataItemBase);
                    _controller.RemoveDataItem(dataItemBase);
                    return false;
                }

                transaction.Commit();
                return true;
            }
        }

        public string GetValidName(string name)
        {
            return _nameCreationService.GetValidName(name);
        }

        private static bool IsValidName(string name)
        {
            return _nameCreationService.IsValidName(name);
        }

        private string CreateName(Type type)
        {
            return _nameCreationService.CreateName(_designerHost.Container, type);
        }

        #endregion
    }
}
