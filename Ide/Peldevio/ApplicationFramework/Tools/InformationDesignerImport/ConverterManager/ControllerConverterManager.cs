/*
 * Imports a prepared list of data items into a project as tags once that project has been created.
 * The parameterless constructor pulls its services from the service container and subscribes to
 * the project manager's ProjectCreated event. The handler unsubscribes and runs one progress task.
 * Inside it, each item in DataItems becomes a global tag, then system tags are created and trend
 * screens are refreshed. Items of the internal-variables controller only get a string-type
 * override, while items of other controllers also get a controller-bound item. A failure on one
 * item is logged and the loop moves on.
 */
using System;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using System.Collections.Generic;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class ControllerConverterManager
    {
        #region serialized members - do not rename anything

        public const string OldDemoDriverProgID = "BEDemo.Demo.1";
        public const string NewDemoDriverProgID = "Demo_Pre3.Demo_Pre3.1";

        public const string InternalVariablesControllerName = "InternalVariables";

        /// <summary>
        /// Controller number marking an import item as belonging to the internal-variables
        /// controller. It skips SetDataItemActions for that item and makes
        /// GetSpecificDataSourceContainer pick the last container in the list.
        /// </summary>
        public const int InternalVariablesConstant = 8;

        #endregion

        #region privates

        private readonly IConverterManager _converterManager;
        private readonly ILazy<IConverterApiService> _converterApiServiceLazy;
        private readonly ILazy<IGlobalDataItemScriptHelper> _globalDataItemScriptHelper;

        private readonly GlobalDataItemHelper _globalDataItemHelper;

        #endregion

        #region privates to initial serialized members

        /// <summary>
        /// Backing list read by the import loop; it must hold the items before ProjectCreated
        /// fires, because the loop runs only once per instance.
        /// </summary>
        private List<IImportDataItemLight> _dataItems;

        private readonly SystemSignals _systemSignals;
        private readonly ILazy<IRecipeArrayConverterHelper> _recipeArrayConverterHelper;

        /// <summary>
        /// Filled lazily by InformationProgressService; a null result from the container is looked
        /// up again on the next access.
        /// </summary>
        private IInformationProgressService ipService;

        #endregion

        /// <summary>
        /// Removing the handler when it is not subscribed has no effect, so calling this more than
        /// once is harmless.
        /// </summary>
        public void HookDownProjectCreatedEvent()
        {
            this.ProjectManagerCached.ProjectCreated -= OnProjectCreated;
        }

        private ControllerConverterManager(GlobalDataItemHelper globalDataItemHelper, IConverterManager converterManager,
            ILazy<IConverterApiService> converterApiService,
            ILazy<IRecipeArrayConverterHelper> recipeArrayConverterHelper, ILazy<IGlobalDataItemScriptHelper> globalDataItemScriptHelper)
        {
            _globalDataItemHelper = globalDataItemHelper;
            _systemSignals = new SystemSignals();
            _converterManager = converterManager;
            _converterApiServiceLazy = converterApiService;
            _recipeArrayConverterHelper = recipeArrayConverterHelper;
            _globalDataItemScriptHelper = globalDataItemScriptHelper;
            // The subscription is made on whatever project manager the container returns now;
            // HookDownProjectCreatedEvent can only remove it if the container later returns the
            // same instance.
            ProjectManagerCached.ProjectCreated += OnProjectCreated;
            // Starts empty, so if nothing is assigned before the project is created, no tags are
            // added, though system tags and trend refresh still run.
            DataItems = new List<IImportDataItemLight>();
        }

        /// <summary>
        /// Takes the services from the service container, as the converter manager creates it.
        /// </summary>
        public ControllerConverterManager()
            : this(new GlobalDataItemHelper(), ServiceContainerCF.GetService<IConverterManager>(),
                ServiceContainerCF.GetServiceLazy<IConverterApiService>(),
                ServiceContainerCF.GetServiceLazy<IRecipeArrayConverterHelper>(), ServiceContainerCF.GetServiceLazy<IGlobalDataItemScriptHelper>())
        {
        }

        public List<IImportDataItemLight> DataItems
        {
            get => _dataItems;
            set => _dataItems = value;
        }

        public SystemSignals SystemSignals => _systemSignals;

        public ILazy<IRecipeArrayConverterHelper> RecipeArrayConverterHelper => _recipeArrayConverterHelper;

        private IConverterManager ConverterManager => _converterManager;

        /// <summary>
        /// The lazy wrappers resolve these services only on first use, which here is while items
        /// are being imported.
        /// </summary>
        private IConverterApiService ConverterApiService => _converterApiServiceLazy.Value;

        private IGlobalDataItemScriptHelper GlobalDataItemScriptHelper => _globalDataItemScriptHelper.Value;

        /// <summary>
        /// Despite the name, the service is fetched from the container on every access rather than
        /// stored.
        /// </summary>
        private IProjectManager ProjectManagerCached => ServiceContainerCF.GetService<IProjectManager>();

        private IOpcClientServiceIde OpcClientServiceIdeCached => ServiceContainerCF.GetService<IOpcClientServiceIde>();

        private IInformationProgressService InformationProgressService
        {
            get
            {
                if (ipService == null)
                {
                    ipService = ServiceContainerCF.GetService<IInformationProgressService>();
                }

                return ipService;
            }
        }

        /// <summary>
        /// One outer progress task, disposed when the method returns, wraps the three steps in
        /// order: import tags, create system tags, refresh trend data sources.
        /// </summary>
        private void CreateDataItemWithCertainProperties()
        {
            using var task = this.InformationProgressService.BeginTask(TextsIde.AddingDataitemsToControllers
                , isCancelable: false);
            this.AddDataItemsToControllerAndSetTagPropertiesPossibleUsingOpcClientServiceIde();
            this.CreateSystemTags();
            this.CreateTrendDataSource();
        }

        private void AddDataItemsToControllerAndSetTagPropertiesPossibleUsingOpcClientServiceIde()
        {
            // One-based counter for the progress text, so three items report 1 of 3, 2 of 3, 3 of
            // 3.
            int i = 1;
            foreach (var importDataItem in DataItems)
            {
                // Nested per-item progress task, disposed at the end of each iteration.
                using var task =
                    this.InformationProgressService.BeginTask(
                        string.Format(TextsIde.AddingTagIndexOfCount, i, DataItems.Count), isCancelable: false);

                i++;
                IGlobalDataItem dataItem = null;
                try
                {
                    // The tag is created on the global controller with an empty address. If the
                    // result is not an IGlobalDataItem, the as-cast gives null and the next
                    // property access throws into the catch below.
                    dataItem =
                        OpcClientServiceIdeCached.AddNewDataItem(importDataItem.Name, string.Empty,
                            OpcClientServiceIdeCached.GlobalController) as IGlobalDataItem;

                    if (!importDataItem.DataTypeNotDefined)
                    {
                        // When the import item has no defined type, the new tag keeps its default
                        // type.
                        dataItem.DataType = (BEDATATYPE)importDataItem.DataType;
                    }

                    dataItem.Description = importDataItem.Description;
                    dataItem.IndexRegisterNumber = (short)importDataItem.IndexRegister;
                    // A poll group of zero or less leaves the tag's default; a positive number is
                    // used as an index into the global controller's poll groups.
                    if (importDataItem.PollGroup > 0)
                        dataItem.PollGroup = OpcClientServiceIdeCached.GlobalController.PollGroups[
                            importDataItem.PollGroup];
                    dataItem.Gain = importDataItem.Gain;
                    dataItem.ReadExpression = importDataItem.ReadExpression;
                    if (importDataItem is IImportGlobalDataItem)
                    {
                        // Runs after Gain is assigned and before Offset, and reads gain and offset
                        // from the import item itself.
                        _globalDataItemHelper.SetGlobalDataTypeToFloatIfGainOrOffsetContainsDecimals(dataItem, importDataItem);
                        dataItem.Offset = importDataItem.Offset;
                        dataItem.WriteExpression = importDataItem.WriteExpression;
                                           
                        if (importDataItem is IImportGlobalDataItem globalDataItem)
                        {
                            dataItem.NonVolatile = globalDataItem.NonVolatile;
                            SetGlobalDataItemActions(dataItem, globalDataItem);
                            dataItem.AlwaysActive = globalDataItem.AlwaysActive;
                            // Actions are added before AlwaysActive is set, and script events are
                            // attached last, through the lazily resolved script helper.
                            GlobalDataItemScriptHelper.HandleGlobalDataItemScriptEventInfos(dataItem, globalDataItem.ScriptEventInfos);
                        }
                    }

                    // NOTE: Special case for all pre 3.4 controllers for the old recipe support. All RecipeArray & GeneralImportRecipeArray tag addresses uses InternalVariables controller until version 3.3.
                    if (importDataItem.ControllerNumber == ControllerConverterManager.InternalVariablesConstant)
                    {
                        // Internal-variables items get no controller-bound item. If the repository
                        // lists the new tag's name, the tag is switched to string with the mapped
                        // value as its size.
                        if (ConverterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.TryGetValue(dataItem.Name, out var value))
                        {
                            dataItem.DataType = BEDATATYPE.BEDATATYPE_STRING;
                            dataItem.Size = value;
                        }
                    }
                    else
                    {
                        // Items of every other controller get a second item on their own
                        // controller, linked to this global tag.
                        SetDataItemActions(dataItem, importDataItem);
                    }
                }
                catch (Exception ex)
                {
                    // Logs the address, or empty text when it is null. The tag created before the
                    // failure stays in the project with whatever properties were already set.
                    var address = importDataItem.Address ?? string.Empty;
                    ConverterManager.ImportLogger.LogError(
                        $"{TextsIde.ProblemsWithCreatingDatatag} ({address}). {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Null action entries are skipped. The first exception stops the remaining actions for
        /// this tag and is logged with the tag's full name; the tag itself is kept.
        /// </summary>
        private void SetGlobalDataItemActions(IGlobalDataItem dataItem, IImportGlobalDataItem dataItemLight)
        {
            try
            {
                foreach (var dataItemActionInfo in dataItemLight.ActionInfos)
                {
                    if (dataItemActionInfo != null)
                    {
                        ConverterApiService.CreateAndAddConditionAction(dataItem, dataItemActionInfo.ActionName, dataItemActionInfo.EventName, dataItemActionInfo.SourceName, dataItemActionInfo.ConditionInfo);
                    }
                }
            }
            catch (Exception ex)
            {
                var errorMsg = TextsIde.ProblemsToCreateActionOrSetActionProperties + " " + dataItem.FullName + ", " + ex.Message;
                ConverterManager.ImportLogger.LogError(errorMsg);
            }
        }

        /// <summary>
        /// A failure creating system tags is logged and does not stop the trend refresh that
        /// follows.
        /// </summary>
        private void CreateSystemTags()
        {
            using var task = InformationProgressService.BeginTask(string.Format(TextsIde.AddingSystemTags), isCancelable: false);
            try
            {
                SystemSignals.CreateSystemTags();
            }
            catch (Exception ex)
            {
                ConverterManager.ImportLogger.LogError(string.Format(TextsIde.ProblemsWithCreatingSystemTags, ex.Message));
            }
        }

        /// <summary>
        /// Looks up the controller by number and adds an unnamed item at the original address to
        /// it. It returns silently if the result is not an IDataItem. Recipe array address errors
        /// are logged, and processing continues. An ArgumentException from the data type is
        /// downgraded to a warning. Any other exception reaches the loop's catch and is logged as
        /// an error.
        /// </summary>
        private void SetDataItemActions(IGlobalDataItem dataItem, IImportDataItemLight dataItemLight)
        {
            var controller = GetSpecificDataSourceContainer(dataItemLight.ControllerNumber,
                OpcClientServiceIdeCached.Controllers);
            var dataItem2 = OpcClientServiceIdeCached.AddNewDataItem(String.Empty, dataItemLight.OriginalAddress, controller) as IDataItem;
            if (dataItem2 == null)
                return;

            var (updateRecipeArrayTagAddressSuccessful, updateRecipeArrayTagAddressError) = RecipeArrayConverterHelper.Value.UpdateRecipeArrayTagAddress(dataItemLight, dataItem2, controller);
            if (!updateRecipeArrayTagAddressSuccessful)
            {
                ConverterManager.ImportLogger.LogError(updateRecipeArrayTagAddressError);
            }

            if (!dataItemLight.DataTypeNotDefined)
            {
                try
                {
                    dataItem2.DataType = (BEDATATYPE)dataItemLight.DataType;
                }
                catch (ArgumentException exception)
                {
                    var address = dataItemLight.Address ?? string.Empty;
                    // The warning names the rejected type in its friendly form so the log shows
                    // which conversion failed.
                    string newDataType = BEDATATYPENameConverter.DataTypeToFriendlyName((BEDATATYPE)dataItemLight.DataType);
                    ConverterManager.ImportLogger.LogWarning(
                        $"{TextsIde.ProblemsWithCreatingDatatag} ({address}). {newDataType}. {exception.Message}");
                }
            }

            // Keyed by the global tag's name, not the controller item's. Because it runs after the
            // imported type is set, this string type and size override it.
            if (ConverterManager.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.TryGetValue(dataItem.Name, out var value))
            {
                dataItem2.DataType = BEDATATYPE.BEDATATYPE_STRING;
                dataItem2.Size = value;
            }

            // The controller item is attached through the global tag's indexer at position 0.
            dataItem[0].AddDataItem(dataItem2);
        }

        /// <summary>
        /// Goes through every screen project item and looks at its cross-reference targets for
        /// trend viewers.
        /// </summary>
        private void CreateTrendDataSource()
        {
            var list = ProjectManagerCached.Project.GetDesignerProjectItems().OfType<IScreenDesignerProjectItem>()
                .ToArray();

            for (int i = 0; i < list.Length; i++)
            {
                var projectItemCF = list[i];
                // Project items that are not cross-reference sources give null targets and are
                // skipped.
                var targets = (projectItemCF as ICrossReferenceItemSource)?.GetTargets();
                if (!(targets is null))
                {
                    var trendViewers = targets.OfType<ITrendViewer>().ToList();
                    // Only screens holding at least one trend viewer have each curve's
                    // DataSourceName assigned again and FireItemChanged raised; other screens are
                    // left untouched.
                    if (trendViewers.Any())
                    {
                        var curves = trendViewers.SelectMany(trendViewer => trendViewer.Curves);
                        foreach (var curve in curves)
                        {
                            curve.DataSourceName = curve.DataSourceName;
                        }

                        projectItemCF.FireItemChanged();
                    }
                }
            }
        }

        /// <summary>
        /// For the internal-variables number, the last container is chosen; for example, with three
        /// controllers, index 2 is returned. Every other number is looked up in the repository's
        /// controller map.
        /// </summary>
        private IDataSourceContainer GetSpecificDataSourceContainer(int controllerIndex,
            IList<IDataSourceContainer> dataSourceContainers)
        {
            if (controllerIndex == ControllerConverterManager.InternalVariablesConstant)
                return dataSourceContainers[dataSourceContainers.Count - 1];
            else
                return ConverterManager.ConverterRepository.ControllerIndexToControllers[controllerIndex];
        }

        /// <summary>
        /// Unsubscribing first ensures that a later ProjectCreated does not run the import a second
        /// time.
        /// </summary>
        void OnProjectCreated(object sender, EventArgs e)
        {
            HookDownProjectCreatedEvent();
            CreateDataItemWithCertainProperties();
        }
    }
}
