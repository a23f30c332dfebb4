/*
 * Manages OPC tags and controller data items inside the IDE. New data items are created and
 * registered through each controller's root designer, which is found by controller name through
 * the project item finder. They are then attached to global tags, including the extra sub-items of
 * array tags. Project manager events drive the lifecycle: on load or create the controllers and
 * global data items are initialized; on open, command-line tag import and OPC IP settings are
 * applied and tag references are repaired and saved if changed; on close, the cached state is
 * cleared. Lazily resolved services, the controller converter and the DataItemLogic instance are
 * held in fields and shared by all members. Begin and end events from an OpcClientManager are
 * relayed to this service's own subscribers while an import runs.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Windows;

    using log4net;

    using Peldevio.ApplicationFramework.Common.Constants;
    using Peldevio.ApplicationFramework.Common.CrossReference;
    using Peldevio.ApplicationFramework.Common.Exceptions;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
    using Peldevio.ApplicationFramework.Interfaces.Tag;
    using Peldevio.ApplicationFramework.Interop.DataSource;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Build;
    using Peldevio.ApplicationFramework.Tools.ImportExport;
    using Peldevio.ApplicationFramework.Tools.OpcClient.Views;
    using Peldevio.ApplicationFramework.Tools.ProjectManager;
    using StringConstants = Peldevio.ApplicationFramework.Interfaces.StringConstants;

    using Core.Api.CrossReference;
    using Core.Api.GlobalReference;
    using Core.Api.Service;
    using Core.Api.Utilities;

    public class OpcClientServiceIde : OpcClientServiceCF, IOpcClientServiceIde
    {
        /// <summary>
        /// Resolved only through Value, and only when GetUnusedTags asks whether a tag that nothing
        /// references belongs to the current project.
        /// </summary>
        private readonly ILazy<IProtectableItemServiceIde> protectableItemProtector;

        /// <summary>
        /// A cross-reference counts as a tag connection only when its target designer name, full
        /// name and name all equal this text.
        /// </summary>
        private const string Tags = "Tags";

        /// <summary>
        /// Filled on first access by ProjectManagerCached; stays null while the project manager
        /// service can't be resolved.
        /// </summary>
        private IProjectManager projectManager;

        private DataItemLogic dataItemLogic;
        private GlobalControllerConverter converter;
        private ICommandLineService commandLineService;
        /// <summary>
        /// Backing delegates for the protected virtual BeginDataUpdate and EndDataUpdate events.
        /// OnBeginTagsUpdate and OnEndTagsUpdate raise them with a null sender.
        /// </summary>
        private event EventHandler onBeginDataUpdate;
        private event EventHandler onEndDataUpdate;

        /// <summary>
        /// Gets a value indicating whether tags have been imported from command line; otherwise, <c>false</c> if the user need to import the tags
        /// </summary>
        bool IOpcClientServiceIde.TagsHaveBeenImportedFromCommandLine
        {
            // Set only by ImportTagsFromCommandLine, to the result of OpcClientManager.Import. It
            // stays false when there is no usable /tags argument, no matching controller or no
            // manager.
            get { return this.tagsHaveBeenImportedFromCommandLine; }
        }

        private static readonly ILog Log = LogManager.GetLogger(typeof(OpcClientServiceIde));

        private bool tagsHaveBeenImportedFromCommandLine;

        /// <summary>
        /// Subscribing here, before any project is loaded, makes sure a controller's data items are
        /// detached from global tag sub-items whenever that controller is about to be deleted.
        /// </summary>
        public OpcClientServiceIde(ILazy<IProtectableItemServiceIde> protectableItemProtector)
        {
            this.protectableItemProtector = protectableItemProtector;
            this.tagsHaveBeenImportedFromCommandLine = false;
            this.Controllers.ItemDeleting += this.Controllers_ItemDeleting;
        }

        /// <summary>
        /// The converter is created on first use with this service as its argument, and the same
        /// instance is reused by every later InitializeControllers call.
        /// </summary>
        private GlobalControllerConverter Converter
        {
            get
            {
                if (this.converter == null)
                {
                    this.converter = new GlobalControllerConverter(this);
                }

                return this.converter;
            }
        }

        private DataItemLogic DataItemLogic
        {
            get
            {
                if (this.dataItemLogic == null)
                {
                    this.dataItemLogic = new DataItemLogic();
                }

                return this.dataItemLogic;
            }
        }

        /// <summary>
        /// The service is cached only once GetServiceSafe returns non-null. A null result is not
        /// stored, so the lookup is tried again on the next access.
        /// </summary>
        private IProjectManager ProjectManagerCached
        {
            get
            {
                if (this.projectManager == null)
                {
                    this.projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
                }

                return this.projectManager;
            }
        }
        
        /// <summary>
        /// Same lazy pattern as ProjectManagerCached. The command-line import and OPC setting paths
        /// check this property for null before using it.
        /// </summary>
        private ICommandLineService CommandLineService
        {
            get
            {
                if (this.commandLineService == null)
                {
                    this.commandLineService = ServiceContainerCF.GetServiceSafe<ICommandLineService>();
                }
                return this.commandLineService;
            }
        }

        /// <summary>
        /// Returning false turns off dynamic address mapping for this IDE-side service, whatever
        /// the base class default is.
        /// </summary>
        protected override bool AllowDynamicAddressMapping
        {
            get { return false; }
        }
        
        /// <summary>
        /// Only hooks the project manager events here. Controllers and global data items are set up
        /// later, by ProjectManagerOnProjectLoaded.
        /// </summary>
        protected override void Initialize()
        {
            this.SubscribeToProjectManagerEvents();
        }

        /// <summary>
        /// The global controller is added before the base initialization so that the base already
        /// sees it. When AddGlobalControllerIfMissing reports true, the whole project is converted
        /// afterwards; otherwise only the existing global controller's name is verified.
        /// </summary>
        protected override void InitializeControllers()
        {
            var converted = this.Converter.AddGlobalControllerIfMissing();

            base.InitializeControllers();

            if (converted)
            {
                this.Converter.ConvertProject();
            }
            else
            {
                this.Converter.VerifyGlobalControllerName();
            }
        }
        
        /// <summary>
        /// The controllers come from the global reference service. Without that service an empty
        /// array is returned, so the base initializes no controllers.
        /// </summary>
        protected override IEnumerable<IControllerBase> GetAllControllers()
        {
            var globalReferenceService = ServiceContainerCF.Instance.GetService(typeof(IGlobalReferenceService)) as IGlobalReferenceService;
            if (globalReferenceService == null)
            {
                return new IControllerBase[0];
            }

            return globalReferenceService.GetObjects<IControllerBase>(false);
        }

        /// <summary>
        /// Explicit accessors over the private field let subclasses override subscription. The
        /// explicit IOpcClientServiceIde event forwards to this virtual event, so an override
        /// applies to interface callers too.
        /// </summary>
        protected virtual event EventHandler BeginDataUpdate
        {
            add
            {
                this.onBeginDataUpdate += value;
            }

            remove
            {
                this.onBeginDataUpdate -= value;
            }
        }

        protected virtual event EventHandler EndDataUpdate
        {
            add
            {
                this.onEndDataUpdate += value;
            }

            remove
            {
                this.onEndDataUpdate -= value;
            }
        }

        /// <summary>
        /// Returns null when no controller is given or when the controller has no root designer;
        /// otherwise returns whatever the designer's SelectController gives back.
        /// </summary>
        protected virtual IDataSourceContainer ShowControllerSelectionWindowAndSetController(IDataSourceContainer controller)
        {
            if (controller == null)
            {
                return null;
            }

            var controllerDesigner = this.GetRootDesignerForControllerType(controller.Name);
            if (controllerDesigner == null)
            {
                return null;
            }

            return controllerDesigner.SelectController(controller);
        }
        /// <summary>
        /// Unique names always come from the global controller's designer, whichever controller the
        /// tag will later be connected to.
        /// </summary>
        protected virtual string CreateUniqueTagName()
        {
            var rootDesigner = this.GetRootDesignerForControllerType(this.GlobalController.Name);
            return rootDesigner.CreateUniqueTagName();
        }

        /// <summary>
        /// Picks the concrete item type. Only an exact SystemDataItem request is honoured; any
        /// other itemType is ignored. For example, asking for typeof(DataItem) on the global
        /// controller still yields a GlobalDataItem, and on any other controller a DataItem.
        /// </summary>
        protected virtual IDataItemBase CreateDataItem(Type itemType, IControllerBase controller)
        {
            var designer = this.GetRootDesignerForControllerType(controller.Name);
            if (designer == null)
            {
                return null;
            }

            if (itemType == typeof(SystemDataItem))
            {
                return designer.CreateDataItem<SystemDataItem>();
            }

            if (controller is IGlobalController)
            {
                return designer.CreateDataItem<GlobalDataItem>();
            }

            return designer.CreateDataItem<DataItem>();
        }

        /// <summary>
        /// Same choice as the overload above, minus the system-item case: a GlobalDataItem for the
        /// global controller, a DataItem for every other controller, or null when the designer is
        /// missing.
        /// </summary>
        protected virtual IDataItemBase CreateDataItem(IControllerBase controller)
        {
            var rootDesigner = this.GetRootDesignerForControllerType(controller.Name);
            if (rootDesigner == null)
            {
                return null;
            }

            if (controller is IGlobalController)
            {
                return rootDesigner.CreateDataItem<GlobalDataItem>();
            }

            return rootDesigner.CreateDataItem<DataItem>();
        }

        /// <summary>
        /// The requested type is passed straight to the designer, with no mapping by controller
        /// kind.
        /// </summary>
        protected virtual IDataItemBase CreateDataItem<T>(IControllerBase controller)
            where T : IDataItemBase, new()
        {
            var designer = this.GetRootDesignerForControllerType(controller.Name);
            if (designer == null)
            {
                return null;
            }

            return designer.CreateDataItem<T>();
        }

        /// <summary>
        /// Connects a global tag to a data item at address id on the named controller. Only the
        /// first controller with that exact name is used, and null is returned when none matches.
        /// </summary>
        protected override IDataItemBase AddNewDataItem(IGlobalDataItem globalDataItem, string id, string controllerName)
        {
            var controller = this.Controllers.Where(ctrl => ctrl.Name == controllerName).FirstOrDefault();

            if (controller == null)
            {
                return null;
            }

            // Any existing data item for this controller is first detached from every sub-item (with
            // its name under the controller) and removed from the controller, so the tag never
            // holds two items for one controller. This happens even when the id is empty and no
            // new item is added.
            foreach (IGlobalDataSubItem globalDataSubItem in globalDataItem.GlobalDataSubItems)
            {
                var dataitem = globalDataSubItem.DataItems.Where(d => d.DataSourceContainer.Name == controllerName).FirstOrDefault();
                if(dataitem != null)
                {
                    globalDataSubItem.DataItems.Remove(dataitem);
                    controller.RemoveDataItem(dataitem);
                }       
                // The name entry is removed even when no data item object was found, which also
                // clears a reference that exists only by name.
                globalDataSubItem.DataItemNames.Remove(controllerName);
            }

            if (StringIsNullOrWhiteSpace(id))
            {
                return null;
            }

            // Array tags need a controller that supports arrays. Otherwise a translated
            // ArgumentException is thrown after the old item has already been detached.
            if (globalDataItem.IsArrayTag)
            {
                if (!controller.IsArrayTagSupported)
                {
                    throw new ArgumentException(Texts.ArrayIsNotSupportedForThisController.GetTranslation());
                }
            }

#pragma warning disable SPC0006
            // Goes through the three-argument overload with an empty name, so the designer adds
            // the item using only the address.
            var newDataItem = this.AddNewDataItem(string.Empty, id, controller) as IDataItem;
#pragma warning restore SPC0006

            // A null result, whether from a missing designer or a refused address, is reported as
            // an InvalidOPCAddressException that names the address and the controller.
            if (newDataItem == null)
            {
                throw new InvalidOPCAddressException(id, controllerName);
            }

            // The tag's data type is copied only when it is known; with BEDATATYPE_UNKNOWN the new
            // item keeps the type it was created with.
            if (globalDataItem.DataType != BEDATATYPE.BEDATATYPE_UNKNOWN)
            {
                newDataItem.DataType = globalDataItem.DataType;
            }

            // Only sub-item 0 receives the new item. The elements of an array tag are filled in by
            // CreateArrayTags.
            globalDataItem[0].AddDataItem(newDataItem);
            return newDataItem;
        }

        private static bool StringIsNullOrWhiteSpace(string stringa)
        {
            return string.IsNullOrWhiteSpace(stringa);
        }

        protected override IDataItemBase AddNewDataItem(string name, string id, IControllerBase controller)
        {
            return this.AddNewDataItem(name, id, controller, true);
        }

        /// <summary>
        /// The item is built by CreateDataItem(controller) and returned only when the designer's
        /// AddNewDataItem reports success; otherwise the result is null.
        /// </summary>
        protected IDataItemBase AddNewDataItem(string name, string id, IControllerBase controller, bool selectOnCreate)
        {
            var rootDesigner = this.GetRootDesignerForControllerType(controller.Name);
            if (rootDesigner == null)
            {
                return null;
            }

            var dataItem = this.CreateDataItem(controller);

            if (rootDesigner.AddNewDataItem(dataItem, name, id))
            {
                return dataItem;
            }

            return null;
        }

        /// <summary>
        /// The name goes to the designer's CreateDataItem&lt;T&gt;, and the item's resulting Name,
        /// not the argument, is what gets registered under the address.
        /// </summary>
        protected override IDataItemBase AddNewDataItem<T>(string name, string id, IControllerBase controller)
        {
            var rootDesigner = this.GetRootDesignerForControllerType(controller.Name);
            if (rootDesigner == null)
            {
                return null;
            }

            var dataItem = rootDesigner.CreateDataItem<T>(name);

            if (rootDesigner.AddNewDataItem(dataItem, dataItem.Name, id))
            {
                return dataItem;
            }

            return null;
        }
        
        /// <summary>
        /// Like the three-argument overload, but the item type is chosen by
        /// CreateDataItem(itemType, controller), so a SystemDataItem can be requested.
        /// </summary>
        protected override IDataItemBase AddNewDataItem(Type itemType, string name, string id, IControllerBase controller)
        {
            var rootDesigner = this.GetRootDesignerForControllerType(controller.Name);
            if (rootDesigner == null)
            {
                return null;
            }

            var dataItem = this.CreateDataItem(itemType, controller);

            if (rootDesigner.AddNewDataItem(dataItem, name, id))
            {
                return dataItem;
            }

            return null;
        }

        /// <summary>
        /// Offset, size, gain, data type and audit-trail flag are set on the item before it is
        /// handed to the designer. A rejected add returns null.
        /// </summary>
        protected override IDataItemBase AddNewDataItem(string name, string id, IControllerBase controller, bool logToAuditTrail, double offset, double gain, BEDATATYPE beDataType, short size)
        {
            var rootDesigner = this.GetRootDesignerForControllerType(controller.Name);
            if (rootDesigner == null)
            {
                return null;
            }

            var dataItem = this.CreateDataItem(controller);
            dataItem.Offset = offset;
            dataItem.Size = size;
            dataItem.Gain = gain;
            dataItem.DataType = beDataType;
            dataItem.LogToAuditTrail = logToAuditTrail;

            if (rootDesigner.AddNewDataItem(dataItem, name, id))
            {
                return dataItem;
            }

            return null;
        }

        /// <summary>
        /// Treats the first separator-delimited segment as the controller name and passes the
        /// remainder to that controller's designer. For example, "PLC1.Speed" asks the designer of
        /// "PLC1" for the item after "Speed". Returns null for empty input or an unknown
        /// controller.
        /// </summary>
        protected virtual IDataItemBase GetNextDataItem(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }

            var path = fullName.Split(StringConstants.ObjectNameSeparatorChar);

            if (path.Length > 0)
            {
                var controllerDesigner = this.GetRootDesignerForControllerType(path[0]);
                if (controllerDesigner != null)
                {
                    return controllerDesigner.GetNextDataItem(fullName.Substring(path[0].Length + 1));
                }
            }

            return null;
        }

        /// <summary>
        /// A linear scan with an exact, case-sensitive name match. It returns the position in
        /// Controllers, or -1 when no name matches, which is the value IsInvalidIndex tests for.
        /// </summary>
        protected virtual int GetIndexOfController(string controllerName)
        {
            var i = 0;
            foreach (var controller in this.Controllers)
            {
                if (controller.Name == controllerName)
                {
                    return i;
                }

                i++;
            }

            return -1;
        }
        
        /// <summary>
        /// Returns true only when a new item was created. If the controller already has an item
        /// named like the last address segment (case-insensitive), false is returned with that item
        /// in dataItem. For example, "PLC1.Speed" with an existing "speed" gives false plus the
        /// existing item. A null controller means the global controller.
        /// </summary>
        protected virtual bool TryAddDataItem(string dataConnection, IControllerBase controller, out IDataItemBase dataItem)
        {
            dataItem = null;

            if (string.IsNullOrEmpty(dataConnection))
            {
                return false;
            }

            if (controller == null)
            {
                controller = this.GlobalController;
            }

            var lastPartOfAddress = dataConnection.Split(StringConstants.ObjectNameSeparatorChar).LastOrDefault();
            // A blank final segment, such as the one produced by "PLC1.", yields false and a null
            // dataItem.
            if (string.IsNullOrEmpty(lastPartOfAddress) == false && string.IsNullOrWhiteSpace(lastPartOfAddress) == false)
            {
                dataItem = controller.DataItemBases
                    .Where(item => string.Compare(item.Name, lastPartOfAddress, true) == 0)
                    .FirstOrDefault();

                if (dataItem != null)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            try
            {
                // Both the name and the address of the new item are the last segment of the
                // connection string.
                dataItem = this.AddNewDataItem(lastPartOfAddress, lastPartOfAddress, controller);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Works only when the global controller is the concrete GlobalController type. Names are
        /// compared exactly using the current culture, and SingleOrDefault throws if two tags share
        /// the same name.
        /// </summary>
        protected override IBasicTag FindTag(string name)
        {
            GlobalController globalController = null;
            if (this.GlobalController is GlobalController)
            {
                globalController = this.GlobalController as GlobalController;
            }

            if (globalController == null)
            {
                return null;
            }

            return globalController.GlobalDataItems.Where(globalDataItem => globalDataItem.Name.Equals(name, StringComparison.CurrentCulture)).SingleOrDefault();
        }

        /// <summary>
        ///    Removes the unused global data items for this controller.
        /// </summary>
        protected virtual bool RemoveUnusedTags(bool showConfirmationDialog = true, bool isBuildingProject = false)
        {
            // Return value: true lets the caller go on, and false is returned only when the user
            // cancels outside a build. During a build a cancel still returns true. The early
            // return skips everything when a build runs with the unused-tag check turned off.
            var buildOptions = this.GetBuildOptions();

            if (isBuildingProject && !buildOptions.CheckForUnusedTags)
            {
                return true;
            }

            var unusedTags = this.GetUnusedTags();

            if (!unusedTags.Any())
                return true;

            bool? dialogResult = null;

            if (showConfirmationDialog)
            {
                // The dialog is owned by the main window and is filled with the candidate tags and
                // the build flag before it is shown modally.
                var window = new UnusedTagsDialog();
                window.MakeMainWindowOwner();
                window.ViewModel.Initialize(unusedTags, isBuildingProject);

                dialogResult = window.ShowDialog();

                if (dialogResult == false)
                {
                    // When the dialog result is false, nothing is removed; the method returns true
                    // only during a build.
                    return isBuildingProject;
                }

                // Only outside a build does the "do not check" choice write back to the build
                // options.
                if (!isBuildingProject)
                {
                    buildOptions.CheckForUnusedTags = !window.ViewModel.DoNotCheckForUnusedTags;
                }

                // From here on only the tags the user ticked are considered; ticking none ends the
                // method without removing anything.
                unusedTags = window.ViewModel.SelectedUnusedTags;

                if (!unusedTags.Any())
                {
                    return true;
                }

                var messageBoxService = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

                // Without a message box service, removal goes ahead without a second confirmation;
                // any answer other than Yes aborts it.
                if (messageBoxService != null && messageBoxService.Show(
                    TextsIde.RemovedUnusedTagsConfirmationText, 
                    TextsIde.UnusedTagsDialog_Title,
                    PeldevioMessageBoxButtons.YesNo,
                    PeldevioMessageBoxIcon.Question,
                    PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
                {
                    return isBuildingProject;
                }
            }

            // When showConfirmationDialog is false, every candidate from GetUnusedTags is removed
            // without asking.
            foreach (var unusedTag in unusedTags)
            {
                this.GlobalController.RemoveDataItem(unusedTag);
            }

            return true;
        }

        /// <summary>
        /// Each base tag is treated as a system data item, and its SystemTagInfoName is checked
        /// against the terminal. ToList takes a snapshot first, so removing tags doesn't change the
        /// sequence being enumerated. The names of the removed tags are returned.
        /// </summary>
        private IEnumerable<string> RemoveUnsupportedTags(ITerminal terminal)
        {
            var allTags = this.GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.Base);

            var systemTagService = ServiceContainerCF.GetService<ISystemTagServiceIde>();

            var tagsToRemove = allTags
                .Where(globalDataItem => systemTagService.IsTargetDependentSystemTagSupported(terminal, ((ISystemDataItem)globalDataItem).SystemTagInfoName) == false).ToList();

            foreach (var unsupportedTag in tagsToRemove)
            {
                this.GlobalController.RemoveDataItem(unsupportedTag);
            }

            return tagsToRemove.Select(t => t.Name).ToList();
        }

        /// <summary>
        /// A tag counts as unused when no cross-reference names it as source or target under the
        /// global controller, and the protector reports it as created by the current project. An
        /// empty result is returned when the query service is missing.
        /// </summary>
        private IEnumerable<IDataItemBase> GetUnusedTags()
        {
            var crossReferenceQueryService = ServiceContainerCF.GetServiceSafe<ICrossReferenceQueryService>();

            if (crossReferenceQueryService == null)
            {
                return Enumerable.Empty<IDataItemBase>();
            }

            // The trailing separator keeps references to a controller whose name merely begins
            // with the same text out of the set. For example, with a global controller "G", "G2.X"
            // does not match "G.".
            var globalItemsName = string.Format("{0}.", GlobalController.Name);

            var sourceItems = crossReferenceQueryService
                .GetReferences<ICrossReferenceItem>()
                .Where(i => !String.IsNullOrEmpty(i.SourceFullName) && i.SourceFullName.StartsWith(globalItemsName))
                .Select(i => i.SourceFullName.Replace(globalItemsName, String.Empty))
                .Distinct();

            var targetItems = crossReferenceQueryService
                .GetReferences<ICrossReferenceItem>()
                .Where(i => !String.IsNullOrEmpty(i.TargetFullName) && i.TargetFullName.StartsWith(globalItemsName))
                .Select(i => i.TargetFullName.Replace(globalItemsName, String.Empty))
                .Distinct();

            // Union removes duplicates between the two ends, which ToDictionary needs because it
            // throws on a repeated key.
            var referencedItems = sourceItems
                .Union(targetItems)
                .ToDictionary(i => i, i => i);

            return this.GlobalController.DataItemBases
                .Where(i => this.IsCreatedByCurrentProject(referencedItems, i))
                .ToArray();
        }

        /// <summary>
        /// A referenced tag is never unused. For any other item, the decision is left to the
        /// protectable-item service, with the item passed through an as-cast to IProtectableItem.
        /// </summary>
        private bool IsCreatedByCurrentProject(Dictionary<string, string> referencedItems, IDataItemBase item)
        {
            if (!referencedItems.ContainsKey(item.Name))
            {
                return this.protectableItemProtector.Value.IsCreatedByCurrentProject(item as IProtectableItem);
            }

            return false;
        }

        /// <summary>
        /// When the options service is missing, a fresh BuildOptions is returned. This class
        /// doesn't store it anywhere, so changes made to it are not kept.
        /// </summary>
        private BuildOptions GetBuildOptions()
        {
            var ideOptionsService = ServiceContainerCF.GetServiceSafe<IIDEOptionsService>();

            if (ideOptionsService != null)
            {
                return ideOptionsService.GetOption<BuildOptions>();
            }

            return new BuildOptions();
        }

        /// <summary>
        /// Loaded and Created share one handler that initializes the controllers. Opened runs
        /// import and validation, Closing empties the controller list, and Closed clears the cached
        /// global state.
        /// </summary>
        private void SubscribeToProjectManagerEvents()
        {
            this.ProjectManagerCached.ProjectLoaded += this.ProjectManagerOnProjectLoaded;
            this.ProjectManagerCached.ProjectCreated += this.ProjectManagerOnProjectLoaded;
            this.ProjectManagerCached.ProjectOpened += this.OnProjectOpened;
            this.ProjectManagerCached.ProjectClosed += this.ProjectManagerOnProjectClosed;
            this.ProjectManagerCached.ProjectClosing += this.OnProjectClosing;
        }

        /// <summary>
        /// Every designer-based operation in this class goes through this lookup. It returns null
        /// when the project item finder is missing, when the project item isn't a designer item, or
        /// when its root designer isn't a ControllerRootDesigner.
        /// </summary>
        private ControllerRootDesigner GetRootDesignerForControllerType(string controllerName)
        {
            var projectItemFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (projectItemFinder == null)
            {
                return null;
            }

            var designerProjectItem = projectItemFinder.GetProjectItem(controllerName) as IDesignerProjectItem;
            if (designerProjectItem != null)
            {
                return designerProjectItem.DesignerHost.GetDesigner(designerProjectItem.DesignerHost.RootComponent) as ControllerRootDesigner;
            }

            return null;
        }

        /// <summary>
        /// The order matters: controllers must exist before the global data items are initialized
        /// and their change handlers are registered, and listeners are notified only after both
        /// steps are done.
        /// </summary>
        private void ProjectManagerOnProjectLoaded(object sender, EventArgs eventArgs)
        {
            this.InitializeControllers();
            this.InitializeGlobalDataItems();
            this.FireControllersInitialized();
        }

        /// <summary>
        /// The command-line import runs first so that the validation at the end also covers any
        /// imported tags.
        /// </summary>
        private void OnProjectOpened(object sender, EventArgs e)
        {
            this.ImportTagsFromCommandLine();
            this.RefreshTargetInfoString();
            this.UpdateOPCServerAndIpSettings();
            this.ValidateProjectTags();
        }

        /// <summary>
        /// All three repair steps always run, each on the result of the one before. The progress
        /// task is disposed before saving, and the project is saved only if at least one step
        /// reports a change.
        /// </summary>
        private void ValidateProjectTags()
        {
            var projectChanged = false;

            using (var progressTask = ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(TextsIde.CheckingProject, true, null, true))
            {
                if (this.RepairDuplicateTagReferences())
                {
                    projectChanged = true;
                }

                if (this.RemoveMissingDataItemReferences())
                {
                    projectChanged = true;
                }

                if (this.RemoveUnreferencedDataItems())
                {
                    projectChanged = true;
                }
            }

            if (projectChanged)
            {
                this.ProjectManagerCached.SaveProject(null);
            }
        }

        /// <summary>
        /// TargetPropertyName holds the tag name and SourceFullName the controller data item it
        /// uses. The first tag found for a source keeps it, and each later tag gets its own new
        /// item at the same address. For example, tags A and B both on "PLC1.D1": A keeps D1 and B
        /// is given a new item, with a warning logged.
        /// </summary>
        private bool RepairDuplicateTagReferences()
        {
            var changed = false;
            var crossReferenceQueryService = ServiceContainerCF.GetService<ICrossReferenceQueryService>();
            var connectionsBySource = new Dictionary<string, string>();

            var tagReferences = crossReferenceQueryService.GetDataItems(true)
                .Where(item => item.TargetDesignerName == Tags && item.TargetFullName == Tags && item.TargetName == Tags)
                .ToList();

            foreach (var reference in tagReferences)
            {
                var sourceFullName = reference.SourceFullName;
                var tagName = reference.TargetPropertyName;

                string existingTagName;
                if (connectionsBySource.TryGetValue(sourceFullName, out existingTagName))
                {
                    changed = true;
                    this.ReplaceDataItemReference(sourceFullName, tagName);
                    Log.WarnFormat("Tag '{0}' shares the connection of tag '{1}' to '{2}'. The connection is replaced.", tagName, existingTagName, sourceFullName);
                    continue;
                }

                connectionsBySource.Add(sourceFullName, tagName);
            }

            return changed;
        }

        /// <summary>
        /// Gives the tag a private copy of the shared data item: a new item with the same ItemID
        /// replaces the shared one in sub-item 0, and the controller's designer is marked dirty. It
        /// silently does nothing unless the source name has exactly two segments and the
        /// controller, tag and item are all found.
        /// </summary>
        private void ReplaceDataItemReference(string sourceFullName, string tagName)
        {
            var controller = this.FindControllerByFullName(sourceFullName) as DataSourceContainer;
            if (controller == null)
            {
                return;
            }

            var globalDataItem = this.FindGlobalDataItemByName(tagName);
            if (globalDataItem == null)
            {
                return;
            }

            var subItem = globalDataItem[0];

            var path = sourceFullName.Split(StringConstants.ObjectNameSeparatorChar);
            if (path.Length != 2)
            {
                return;
            }

            var dataItemName = path[1];
            // The item name is matched case-insensitively here, while controllers are matched by
            // exact name.
            var dataItem = controller.DataItems.FirstOrDefault(item => item.Name.Equals(dataItemName, StringComparison.CurrentCultureIgnoreCase));
            if (dataItem == null)
            {
                return;
            }

            var newDataItem = this.AddNewDataItem(string.Empty, dataItem.ItemID, controller) as IDataItem;
            if (newDataItem == null)
            {
                return;
            }

            subItem.ReplaceDataItem(newDataItem);
            this.SetControllerDirty(controller.Name);
        }

        /// <summary>
        /// Exact ordinal name match over the global controller's items, each cast to
        /// IGlobalDataItem. Returns null when no item matches.
        /// </summary>
        private IGlobalDataItem FindGlobalDataItemByName(string name)
        {
            return this.GlobalController.DataItemBases
                .Cast<IGlobalDataItem>()
                .Where(globalDataItem => name == globalDataItem.Name)
                .FirstOrDefault();
        }

        /// <summary>
        /// The controller name is the part before the first separator. A name without a separator
        /// is used whole.
        /// </summary>
        private IDataSourceContainer FindControllerByFullName(string fullName)
        {
            var path = fullName.Split(StringConstants.ObjectNameSeparatorChar);
            var controllerName = path[0];

            return this.Controllers.FirstOrDefault(controller => controller.Name == controllerName);
        }

        /// <summary>
        /// DataItemNames maps a controller name to an item name. An entry is dropped when its
        /// controller exists but has no item with that exact name. Entries for unknown controllers
        /// are kept. ToDictionary requires item names to be unique within each controller.
        /// </summary>
        private bool RemoveMissingDataItemReferences()
        {
            var changed = false;
            IDictionary<string, Dictionary<string, IDataItem>> dataItemsByController = new Dictionary<string, Dictionary<string, IDataItem>>();

            foreach (DataSourceContainer controller in this.Controllers)
            {
                var dataItemsByName = controller.DataItems.ToDictionary(dataItem => dataItem.Name);
                dataItemsByController.Add(controller.Name, dataItemsByName);
            }

            var globalController = this.GlobalController as GlobalController;

            foreach (var globalDataItem in globalController.GlobalDataItems)
            {
                foreach (var subItem in globalDataItem.GlobalDataSubItems)
                {
                    // Iterating over a copy allows entries to be removed from DataItemNames inside
                    // the loop.
                    foreach (var dataItemName in new Dictionary<string, string>(subItem.DataItemNames))
                    {
                        Dictionary<string, IDataItem> dataItemsByName;
                        if (!dataItemsByController.TryGetValue(dataItemName.Key, out dataItemsByName))
                        {
                            continue;
                        }

                        IDataItem dataItem;
                        if (!dataItemsByName.TryGetValue(dataItemName.Value, out dataItem))
                        {
                            Log.WarnFormat("Data item '{0}' of controller '{1}' used by tag '{2}' does not exist. The reference is removed.", dataItemName.Value, dataItemName.Key, globalDataItem.Name);
                            changed = true;
                            subItem.DataItemNames.Remove(dataItemName.Key);
                        }
                    }
                }
            }

            if (changed)
            {
                // Only the global controller's designer is marked dirty, because only tag
                // references were changed.
                this.SetControllerDirty(globalController.Name);
            }

            return changed;
        }

        /// <summary>
        /// Has no effect when the controller has no root designer, so a controller without a
        /// designer is never marked dirty.
        /// </summary>
        private void SetControllerDirty(string controllerName)
        {
            IDesignerBase designer = this.GetRootDesignerForControllerType(controllerName);
            if (designer == null)
            {
                return;
            }

            designer.DesignerHost.SetDirty();
        }

        /// <summary>
        /// Every controller data item that ReferencedDataItemsLookup, built from the global
        /// controller, reports as unused by any tag is removed from its controller, and that
        /// controller's designer is marked dirty.
        /// </summary>
        private bool RemoveUnreferencedDataItems()
        {
            var changed = false;
            var referencedDataItemsLookup = new ReferencedDataItemsLookup(this.GlobalController);

            foreach (var controller in this.Controllers)
            {
                foreach (IDataItem dataItem in ((IControllerBase)controller).DataItemBases)
                {
                    if (!referencedDataItemsLookup.IsUsed(controller.Name, dataItem.Name))
                    {
                        changed = true;
                        Log.WarnFormat("Data item '{0}' is not used by any tag and is removed.", dataItem.FullName);
                        ((IControllerBase)controller).RemoveDataItem(dataItem);
                        this.SetControllerDirty(controller.Name);
                    }
                }
            }

            return changed;
        }

        /// <summary>
        /// Only controllers whose DataSourceType is the enum default are updated. Their
        /// TargetInfoString is set to the current TargetSystemInformation text whenever it differs.
        /// </summary>
        protected virtual void RefreshTargetInfoString()
        {
            var targetInfoString = new TargetSystemInformation().ToString();

            foreach (var controller in this.Controllers)
            {
                if (controller.DataSourceType != default(DataSourceType))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(controller.TargetInfoString) || controller.TargetInfoString != targetInfoString)
                {
                    controller.TargetInfoString = targetInfoString;
                }
            }
        }

        private void SetAllControllersDirty()
        {
            foreach (var controller in this.Controllers)
            {
                this.SetControllerDirty(controller.Name);
            }
        }

        /// <summary>
        /// Sub-items are searched by reference equality, and the first tag holding the item wins.
        /// Returns null when no tag holds it.
        /// </summary>
        protected virtual IGlobalDataItem FindGlobalDataItem(IDataItem dataItem)
        {
            foreach (var globalDataItem in this.GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.Base))
            {
                foreach (var subItem in globalDataItem.GlobalDataSubItems)
                {
                    if (subItem.DataItems.FirstOrDefault(item => item == dataItem) != null)
                    {
                        return globalDataItem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs only with a /tags argument that names an existing file with a .csv extension in any
        /// letter case; for example "tags.CSV" is accepted.
        /// </summary>
        private void ImportTagsFromCommandLine()
        {
            if (this.CommandLineService == null)
            {
                return;
            }

            var path = this.CommandLineService.GetSwitchArgumentParameter("/tags");

            var extension = Path.GetExtension(path);
            extension = string.IsNullOrEmpty(extension) ? string.Empty : extension.ToLower();

            if (string.IsNullOrEmpty(path) || !File.Exists(path) || !extension.Equals(".csv"))
            {
                return;
            }

            // A /controllerindex value that matches no controller skips the whole import.
            if (this.CheckImportToControllerSwitch(out var importTagsSettings, out var controllerIndex, out var controller) == false)
            {
                return;
            }

            this.CheckRemoveControllerTagsNotInFileSwitch(ref importTagsSettings, controllerIndex);

            var opcClientManager = this.GetOpcClientManager(controller);

            // With /removenonimported the default merge action is Add; without it, Overwrite.
            if (this.CommandLineService.CheckSwitch("/removenonimported"))
            {
                importTagsSettings.DefaultMergeAction = MergeAction.Add;
            }
            else
            {
                importTagsSettings.DefaultMergeAction = MergeAction.Overwrite;
            }

            importTagsSettings.RemoveAllUnusedTags = this.CommandLineService.CheckSwitch("/removeunused");

            // The manager's events are relayed only for the duration of Import, so subscribers see
            // the begin and end of the tag update, and the import result becomes the command-line
            // import flag.
            if (opcClientManager != null)
            {
                opcClientManager.BeginDataUpdate += this.ProjectManager_OnBeginDataUpdate;
                opcClientManager.EndDataUpdate += this.ProjectManager_OnEndDataUpdate;

                this.tagsHaveBeenImportedFromCommandLine = opcClientManager.Import(path, importTagsSettings);

                opcClientManager.BeginDataUpdate -= this.ProjectManager_OnBeginDataUpdate;
                opcClientManager.EndDataUpdate -= this.ProjectManager_OnEndDataUpdate;
            }
        }
        /// <summary>
        /// Without /controllerindex, the import targets the global controller, using settings bound
        /// to it. Otherwise the argument is looked up as a controller name. An unknown name returns
        /// false, with null settings and controller and an index of -1.
        /// </summary>
        protected virtual bool CheckImportToControllerSwitch(out IImportTagsSettings importTagsSettings, out int controllerIndex, out IControllerBase controller)
        {
            var indexToUse = this.CommandLineService.GetSwitchArgumentParameter("/controllerindex");
            if (string.IsNullOrEmpty(indexToUse))
            {
                importTagsSettings = new ImportTagsSettings(this.GlobalController);
                controllerIndex = this.GetIndexOfController(this.GlobalController.Name);
                controller = this.GlobalController;
                return true;
            }

            controllerIndex = this.GetIndexOfController(indexToUse);

            if (IsInvalidIndex(controllerIndex))
            {
                importTagsSettings = null;
                controller = null;

                return false;
            }

            importTagsSettings = new ImportTagsSettings();
            controller = this.Controllers.FirstOrDefault(c => c.Name == indexToUse);
            return true;
        }

        /// <summary>
        /// Acts only with /removecontroller. It sets the controller index, turns off the
        /// verification dialog and enables deleting unused items when the index is valid. With an
        /// invalid index it falls back to the first controller as DefaultControllerIndex.
        /// </summary>
        protected void CheckRemoveControllerTagsNotInFileSwitch(ref IImportTagsSettings importTagsSettings, int controllerIndex)
        {
            if (!this.CommandLineService.CheckSwitch("/removecontroller"))
            {
                return;
            }

            importTagsSettings.ControllerIndex = controllerIndex;
            importTagsSettings.UseVerificationDialog = false;
            importTagsSettings.DeleteUnused = !IsInvalidIndex(controllerIndex);

            if (!IsInvalidIndex(controllerIndex))
            {
                return;
            }

            var controller = this.Controllers.FirstOrDefault();
            if (controller != null)
            {
                controllerIndex = this.GetIndexOfController(controller.Name);

                importTagsSettings.DefaultControllerIndex = controllerIndex;
                importTagsSettings.DeleteUnused = !IsInvalidIndex(controllerIndex);
            }
        }

        /// <summary>
        /// -1 is the value GetIndexOfController returns for a name that isn't found.
        /// </summary>
        private static bool IsInvalidIndex(int index)
        {
            return index == -1;
        }

        /// <summary>
        /// The /opc argument is reduced to its first IPv4-like part before it is applied. With no
        /// such part, nothing is changed.
        /// </summary>
        private void UpdateOPCServerAndIpSettings()
        {
            if (this.CommandLineService == null)
            {
                return;
            }

            var settings = this.CommandLineService.GetSwitchArgumentParameter("/opc");
            if (string.IsNullOrEmpty(settings) || !this.CheckIpArguments(ref settings))
            {
                return;
            }

            this.SetOpcConfiguration(settings);
        }

        /// <summary>
        /// The pattern matches four dot-separated groups of one to three digits bounded by word
        /// breaks. On success the ref argument is replaced by just that matched text.
        /// </summary>
        private bool CheckIpArguments(ref string setting)
        {
            var match = Regex.Match(setting, @"\b(?:\d{1,3}\.){3}\d{1,3}\b");

            if (match.Success)
            {
                setting = match.Captures[0].ToString();
            }

            return match.Success;
        }

        /// <summary>
        /// Calls SetParameters by reflection, case-insensitively, with the whole option string as
        /// its single argument.
        /// </summary>
        private static void ExecuteSetParameters(object driverObject, string paramString)
        {
            var arguments = new object[1];
            arguments[0] = paramString;

            driverObject.GetType().InvokeMember("SetParameters", BindingFlags.Public |
                BindingFlags.InvokeMethod | BindingFlags.IgnoreCase, null, driverObject,
                arguments);
        }

        /// <summary>
        /// Only the first controller's driver object is used. Its parameter string is split on the
        /// unit-separator character. The first field containing an IPv4-like part is trimmed to
        /// that part; if it already equals the new value nothing is written, otherwise it is
        /// replaced and the joined string is written back once.
        /// </summary>
        private void SetOpcConfiguration(string setting)
        {
            try
            {
                var driverObject = this.Controllers[0].DriverObject;
                if (driverObject == null)
                {
                    return;
                }

                var currentSetting = driverObject.GetType().InvokeMember("GetParameters", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.IgnoreCase, null, driverObject, null).ToString();
                var settings = currentSetting.Split('\u001f');
                for (var i = 0; i < settings.Length; i++)
                {
                    if (!this.CheckIpArguments(ref settings[i]))
                    {
                        continue;
                    }

                    if (settings[i] == setting)
                    {
                        return;
                    }

                    settings[i] = setting;

                    var optionString = string.Join('\u001f'.ToString(), settings);

                    ExecuteSetParameters(driverObject, optionString);
                    break;
                }
            }
            catch (Exception ex)
            {
                var messageBox = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                if (messageBox == null)
                {
                    return;
                }

                messageBox.Show(ex.Message, TextsIde.OPCClient_FailedToSetIPAdress);
            }
        }

        /// <summary>
        /// Clearing the list on Closing happens before Closed resets the global controller and the
        /// name caches.
        /// </summary>
        private void OnProjectClosing(object sender, EventArgs e)
        {
            this.Controllers.Clear();
        }

        private void ProjectManagerOnProjectClosed(object sender, EventArgs eventArgs)
        {
            this.GlobalController = null;
            this.TagsByName = null;
            this.m_StructuredInstanceNames = null;
        }

        /// <summary>
        /// Runs an import for the controller with settings bound to it. After Import, the resulting
        /// settings are copied onto the controller's refresh-import properties. The device text is
        /// one-based: index 0 gives "Controller 1".
        /// </summary>
        protected virtual void ImportTags(IControllerBase controllerBase)
        {
            var OPCManager = this.GetOpcClientManager(controllerBase);
            if (OPCManager == null)
            {
                return;
            }

            OPCManager.BeginDataUpdate += this.ProjectManager_OnBeginDataUpdate;
            OPCManager.EndDataUpdate += this.ProjectManager_OnEndDataUpdate;

            IImportTagsSettings importSettings = new ImportTagsSettings(controllerBase);

            OPCManager.Import(null, importSettings);

            var controllerIndex = this.GetIndexOfController(controllerBase.Name);
            importSettings.ControllerIndex = controllerIndex;
            importSettings.DefaultMergeAction = MergeAction.Add;
            importSettings.ImportDeviceProperty = string.Format("Controller {0}", controllerIndex + 1);

            controllerBase.ConnectedImportFilePath = importSettings.ConnectedImportFilePath;
            controllerBase.CompareAddressesOnRefreshImport = importSettings.CompareAddresses;
            controllerBase.DeleteUnusedOnRefreshImport = importSettings.DeleteUnused;
            controllerBase.AutomaticImportRules = importSettings.AutomaticImportRules;
            controllerBase.UseVerificationDialogOnRefresh = importSettings.UseVerificationDialog;

            OPCManager.EndDataUpdate -= this.ProjectManager_OnEndDataUpdate;
            OPCManager.BeginDataUpdate -= this.ProjectManager_OnBeginDataUpdate;
        }

        /// <summary>
        /// The try/finally detaches the relayed events even when ImportTagsFromElements throws.
        /// </summary>
        private void ImportTags(IDataSourceContainer controllerBase, IPrimitiveReference[] tags, bool deleteInControllerNotInImportSource)
        {
            var OPCManager = this.GetOpcClientManager(controllerBase);
            if (OPCManager == null)
            {
                return;
            }

            try
            {
                OPCManager.BeginDataUpdate += this.ProjectManager_OnBeginDataUpdate;
                OPCManager.EndDataUpdate += this.ProjectManager_OnEndDataUpdate;
                OPCManager.ImportTagsFromElements(tags, this.GlobalController, controllerBase.OpcUaNamespaceNameBrowseNameSeparator, deleteInControllerNotInImportSource);
            }
            finally
            {
                OPCManager.BeginDataUpdate -= this.ProjectManager_OnBeginDataUpdate;
                OPCManager.EndDataUpdate -= this.ProjectManager_OnEndDataUpdate;
            }
        }

        /// <summary>
        /// Passes the inverse of minimalUi to Export. Nothing happens when no manager can be built.
        /// </summary>
        protected virtual void ExportTags(IControllerBase dataSourceContainer, bool minimalUi)
        {
            var OPCManager = this.GetOpcClientManager(dataSourceContainer);
            if (OPCManager != null)
            {
                OPCManager.Export(!minimalUi);
            }
        }

        /// <summary>
        /// A new manager is built on every call, using the designer host taken from the
        /// controller's component site.
        /// </summary>
        private OpcClientManager GetOpcClientManager(IControllerBase controller)
        {
            var component = (IComponent)controller;
            if (component == null)
            {
                return null;
            }

            var designerHost = component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
            return new OpcClientManager(controller, designerHost);
        }

        /// <summary>
        /// The base initialization runs first. Then each tag's sub-item lists are watched, and list
        /// and property changes on the tag collection are hooked so that added tags and array
        /// changes are handled.
        /// </summary>
        protected override void InitializeGlobalDataItems()
        {
            base.InitializeGlobalDataItems();

            foreach (var dataItemBase in this.GlobalController.DataItemBases)
            {
                var globalDataItem = (GlobalDataItem)dataItemBase;

                this.RegisterSetting(globalDataItem);
            }

            this.RegisterGlobalDataSubitemEvent((GlobalController)this.GlobalController);
        }

        /// <summary>
        /// The body is empty, so this call disconnects no data items in the IDE.
        /// </summary>
        protected override void DisconnectDataItems(Dictionary<string, IDictionary<string, IDataItem>> dataItemsByControllerNameAndItemNameLookup)
        {
        }

        /// <summary>
        /// Builds a lookup from controller name to item name to item. Each controller is cast to
        /// DataSourceContainer, and item names must be unique within a controller for ToDictionary
        /// to succeed.
        /// </summary>
        protected override Dictionary<string, IDictionary<string, IDataItem>> GetDataItemsByControllerNameAndItemName()
        {
            var listOfAllDataItems = new Dictionary<string, IDictionary<string, IDataItem>>();

            foreach (DataSourceContainer controller in this.Controllers)
            {
                var listOfDataItemsPerController = controller.DataItems.ToDictionary(x => x.Name);
                listOfAllDataItems.Add(controller.Name, listOfDataItemsPerController);
            }

            return listOfAllDataItems;
        }

        /// <summary>
        /// Only additions matter here: a newly added tag gets its sub-item watchers, found by
        /// NewIndex in the global list.
        /// </summary>
        private void globalDataItems_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                var item = (GlobalDataItem)((GlobalController)this.GlobalController).GlobalDataItems[e.NewIndex];
                this.RegisterSetting(item);
            }
        }

        /// <summary>
        /// On an addition, the new item is read at NewIndex from sub-item 0's list and registered
        /// with DataItemLogic. On a deletion, the whole tag is reported to DataItemLogic, since the
        /// removed item is no longer available.
        /// </summary>
        private void dataItemListChanged(GlobalDataItem sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                var item = sender[0].DataItems[e.NewIndex];
                this.RegisterDataItemLogicToItemsMethods(sender, item);
            }
            else if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                this.UnregisterDataItemLogicToItemsMethods(sender);
            }
        }

        /// <summary>
        /// The sender of a property change may not be a tag, and the cast then yields null, which
        /// is ignored here.
        /// </summary>
        private void globalDataItem_IsArrayTagChanged(IGlobalDataItem globalDataItem)
        {
            if (globalDataItem == null)
            {
                return;
            }

            this.CreateArrayTags(globalDataItem);
        }
        
        /// <summary>
        /// Derives array element subItemIndex from element subItemIndex - 1. Each item's controller
        /// provides the next address one step on, and a new item of the same data type is created
        /// there. For an ArraySize of 3, element 1 is built from element 0 and element 2 from
        /// element 1.
        /// </summary>
        private IList<IDataItem> GetArrayDataItems(IGlobalDataItem globalDataItem, int subItemIndex)
        {
            var dataItems = new List<IDataItem>();
            foreach (var dataItem in globalDataItem.GlobalDataSubItems[subItemIndex - 1].DataItems)
            {
                var addressSuffix = this.getNewArrayDataItemAddressSuffix(dataItem);

                var arrayItemName = this.AddNewDataItem(string.Empty, addressSuffix, dataItem.DataSourceContainer) as IDataItem;

                if (arrayItemName != null)
                {
                    arrayItemName.DataType = dataItem.DataType;
                    dataItems.Add(arrayItemName);
                }
            }

            return dataItems;
        }

        /// <summary>
        /// Returns an empty string when the controller gives no next address, or when it gives back
        /// the same address as the item.
        /// </summary>
        private string getNewArrayDataItemAddressSuffix(IDataItem dataItem)
        {
            var nextItemID = dataItem.DataSourceContainer.GetNextItemID(dataItem, 1);

            var addressSuffix = string.Empty;

            if (string.IsNullOrEmpty(nextItemID) == false)
            {
                if (nextItemID != dataItem.ItemID)
                {
                    addressSuffix = nextItemID;
                }
            }

            return addressSuffix;
        }

        /// <summary>
        /// Rebuilds the array from scratch. Every sub-item except 0 is removed, then sub-items 1
        /// through ArraySize - 1 are added in order, each filled from the previous one and given
        /// the tag's initial value. With an ArraySize of 1 or less, only sub-item 0 remains.
        /// </summary>
        protected virtual void CreateArrayTags(IGlobalDataItem globalDataItem)
        {
            this.RemoveArrayDataSubitems(globalDataItem);

            for (int i = 1; i < globalDataItem.ArraySize; i++)
            {
                IGlobalDataSubItem subItem = new GlobalDataSubItem();
                globalDataItem.GlobalDataSubItems.Add(subItem);

                foreach (var arrayDataItem in this.GetArrayDataItems(globalDataItem, i))
                {
                    ((GlobalDataItem)globalDataItem).GlobalDataSubItems[i].AddDataItem(arrayDataItem);
                }

                subItem.InitialValue = globalDataItem.InitialValue;
            }
        }

        /// <summary>
        /// Walking backwards from the last sub-item down to index 1 keeps the remaining indices
        /// stable while removing, and always keeps sub-item 0. Each sub-item's data items are
        /// detached before the sub-item itself is removed.
        /// </summary>
        private void RemoveArrayDataSubitems(IGlobalDataItem globalDataItem)
        {
            for (int i = globalDataItem.GlobalDataSubItems.Count() - 1; i > 0; i--)
            {
                globalDataItem.GlobalDataSubItems[i].RemoveDataItems();
                globalDataItem.GlobalDataSubItems.Remove(globalDataItem.GlobalDataSubItems[i]);
            }
        }

        private void RegisterDataItemLogicToItemsMethods(GlobalDataItem sender, IDataItem item)
        {
            // Forwards the addition to the shared DataItemLogic instance with its boolean flag set
            // to true.
            this.DataItemLogic.ItemAddedToGlobalDataItem(sender, item, true);
        }

        private void UnregisterDataItemLogicToItemsMethods(GlobalDataItem sender)
        {
            this.DataItemLogic.ItemRemovedFromGlobalDataItem(sender, true);
        }

        /// <summary>
        /// Both relays turn an OpcClientManager event into this service's own event, raised with a
        /// null sender.
        /// </summary>
        private void ProjectManager_OnBeginDataUpdate(object sender, EventArgs e)
        {
            this.OnBeginTagsUpdate();
        }

        private void ProjectManager_OnEndDataUpdate(object sender, EventArgs e)
        {
            this.OnEndTagsUpdate();
        }

        /// <summary>
        /// After registering these items will be tracked for their settings.
        /// </summary>
        private void RegisterSetting(GlobalDataItem globalDataItem)
        {
            // The lambda captures the tag, so the handler knows which tag owns the changed
            // sub-item list. The same handler instance is attached to every sub-item that exists
            // at this moment.
            ListChangedEventHandler dataItemsChangedHandler = (a, b) => this.dataItemListChanged(globalDataItem, b);

            foreach (GlobalDataSubItem subItem in globalDataItem.GlobalDataSubItems)
            {
                subItem.DataItems.ListChanged += dataItemsChangedHandler;
            }
        }

        private void RegisterGlobalDataSubitemEvent(GlobalController globalController)
        {
            // Tags added later are picked up through ListChanged, and array settings changes
            // through ItemsPropertyChanged.
            globalController.GlobalDataItems.ListChanged += this.globalDataItems_ListChanged;
            globalController.GlobalDataItems.ItemsPropertyChanged += this.globalController_GlobalDataItemsPropertyChanged;
        }

        private void globalController_GlobalDataItemsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to IsArrayTag or ArraySize (case-insensitive) rebuilds all of the tag's
            // array elements.
            if (e.PropertyName.Equals("IsArrayTag", StringComparison.OrdinalIgnoreCase) ||
                e.PropertyName.Equals("ArraySize", StringComparison.OrdinalIgnoreCase))
            {
                this.globalDataItem_IsArrayTagChanged(sender as IGlobalDataItem);
            }
        }

        /// <summary>
        /// Fires before a controller is deleted, while its data items can still be found in the
        /// tags.
        /// </summary>
        private void Controllers_ItemDeleting(object sender, ItemEventArgs<IDataSourceContainer> e)
        {
            this.removeControllerDataItems(e.Item);
        }

        /// <summary>
        /// For each of the deleted controller's data items, removes it, by reference, from the
        /// first sub-item of each tag that contains it. The items stay in the controller, and
        /// DataItemNames entries are left unchanged.
        /// </summary>
        private void removeControllerDataItems(IDataSourceContainer changingController)
        {
            var globalController = this.GlobalController.DataItemBases;

            foreach (IDataItem controllerItem in ((IControllerBase)changingController).DataItemBases)
            {
                foreach (var globalControllerItem in globalController)
                {
                    foreach (var globalSubItem in ((IGlobalDataItem)globalControllerItem).GlobalDataSubItems)
                    {
                        int index = globalSubItem.DataItems.IndexOf(controllerItem);

                        if (index < 0)
                        {
                            continue;
                        }

                        globalSubItem.DataItems.RemoveAt(index);
                        break;
                    }
                }
            }
        }

        private void OnBeginTagsUpdate()
        {
            if (this.onBeginDataUpdate != null)
            {
                this.onBeginDataUpdate(null, EventArgs.Empty);
            }
        }

        private void OnEndTagsUpdate()
        {
            if (this.onEndDataUpdate != null)
            {
                this.onEndDataUpdate(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// These explicit interface members forward to the protected virtual or private ones, so
        /// subclass overrides also apply to callers using IOpcClientServiceIde.
        /// </summary>
        void IOpcClientServiceIde.CreateArrayTags(IGlobalDataItem globalDataItem)
        {
            this.CreateArrayTags(globalDataItem);
        }

        IDataItemBase IOpcClientServiceIde.CreateDataItem<T>(IControllerBase controller)
        {
            return this.CreateDataItem<T>(controller);
        }

        IDataItemBase IOpcClientServiceIde.CreateDataItem(IControllerBase controller)
        {
            return this.CreateDataItem(controller);
        }

        IDataItemBase IOpcClientServiceIde.GetNextDataItem(string fullName)
        {
            return GetNextDataItem(fullName);
        }

        int IOpcClientServiceIde.GetIndexOfController(string controllerName)
        {
            return this.GetIndexOfController(controllerName);
        }

        void IOpcClientServiceIde.ImportTags(IControllerBase controllerBase)
        {
            this.ImportTags(controllerBase);
        }

        void IOpcClientServiceIde.ImportTags(IDataSourceContainer controllerBase, IPrimitiveReference[] tags, bool deleteInControllerNotInImportSource)
        {
            this.ImportTags(controllerBase, tags, deleteInControllerNotInImportSource);
        }

        void IOpcClientServiceIde.ExportTags(IControllerBase controllerBase, bool minimalUI)
        {
            this.ExportTags(controllerBase, minimalUI);
        }

        event EventHandler IOpcClientServiceIde.BeginDataUpdate
        {
            add
            {
                this.BeginDataUpdate += value;
            }

            remove
            {
                this.BeginDataUpdate -= value;
            }
        }

        event EventHandler IOpcClientServiceIde.EndDataUpdate
        {
            add
            {
                this.EndDataUpdate += value;
            }

            remove
            {
                this.EndDataUpdate -= value;
            }
        }

        IDataSourceContainer IOpcClientServiceIde.ShowControllerSelectionWindowAndSetController(IDataSourceContainer controller)
        {
            return this.ShowControllerSelectionWindowAndSetController(controller);
        }

        bool IOpcClientServiceIde.TryAddDataItem(string dataConnection, IControllerBase controller, out IDataItemBase dataItem)
        {
            return this.TryAddDataItem(dataConnection, controller, out dataItem);
        }

        void IOpcClientServiceIde.RefreshTargetInfoString()
        {
            this.RefreshTargetInfoString();
        }

        bool IOpcClientServiceIde.RemoveUnusedTags(bool showConfirmationDialog, bool isBuildingProject)
        {
            return this.RemoveUnusedTags(showConfirmationDialog, isBuildingProject);
        }

        IEnumerable<string> IOpcClientServiceIde.RemoveUnsupportedTags(ITerminal terminal)
        {
            return this.RemoveUnsupportedTags(terminal);
        }

        string IOpcClientServiceIde.CreateUniqueTagName()
        {
            return this.CreateUniqueTagName();
        }

        void IOpcClientServiceIde.SetAllContollersDirty()
        {
            this.SetAllControllersDirty();
        }

        IGlobalDataItem IOpcClientServiceIde.FindGlobalDataItem(IDataItem dataItem)
        {
            return this.FindGlobalDataItem(dataItem);
        }

        /// <summary>
        /// The IsExposed flag is read through TypeDescriptor. Tags without that property, or with a
        /// value that isn't a bool, are treated as not exposed.
        /// </summary>
        IEnumerable<IGlobalDataItem> IOpcClientServiceIde.GetExposedGlobalDataItems()
        {
            var exposedGlobalDataItems = new List<IGlobalDataItem>();

            foreach (var globalDataItem in this.GlobalController.GetAllTags<IGlobalDataItem>(TagsPredicate.Base))
            {
                var property = TypeDescriptor.GetProperties(globalDataItem)["IsExposed"];
                var isExposed = property == null ? null : property.GetValue(globalDataItem) as bool?;
                if (isExposed == true)
                {
                    exposedGlobalDataItems.Add(globalDataItem);
                }
            }

            return exposedGlobalDataItems;
        }

        /// <summary>
        /// A null or empty input does nothing. Each item is expected to have an IsExposed property,
        /// because the property lookup returns null otherwise.
        /// </summary>
        void IOpcClientServiceIde.SetGlobalDataItemExposure(IEnumerable<IGlobalDataItem> globalDataItems, bool shouldExpose)
        {
            if (globalDataItems == null)
            {
                return;
            }

            var globalDataItemsList = globalDataItems.ToList();

            if (!globalDataItemsList.Any())
            {
                return;
            }

            foreach (var globalDataItem in globalDataItemsList)
            {
                TypeDescriptor.GetProperties(globalDataItem)["IsExposed"].SetValue(globalDataItem, shouldExpose);
            }
        }
    }
}
