/*
 * Renames objects in the IDE designer and keeps cross references and project state in step with
 * the new name. The objects it handles include projects, project items, global data items, alias
 * instances and definitions, reports, structured tags, screens and UI elements. RenameObject
 * passes the object through a chain of handlers. Each handler returns true as soon as it claims
 * the object, even when the rename is rejected, so later handlers never see it. Most handlers
 * first call TryUpdateCrossReferencesAndName, which lets case-only changes through and otherwise
 * checks the name for uniqueness. Services are resolved lazily from ServiceContainerCF and cached
 * in fields. The AfterRename event is raised for renamed UI elements, reports and projects, and
 * again on undo or redo once Init has subscribed to the undo manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Designer;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Controls.Screen.CrossReference;
using Peldevio.ApplicationFramework.Controls.Undo;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Design;
using System.ComponentModel;
using System.Globalization;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Services
{
    public sealed partial class NameService : INameService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(NameService));

        #region class members

        /// <summary>
        /// Property name read through TypeDescriptor when GetObjectName gets an object that is
        /// neither a screen, a designer item nor a FrameworkElement.
        /// </summary>
        private const string NODE_OF_NAME = "Name";

        /// <summary>
        /// Backing delegate for INameService.AfterRename, raised only through
        /// UpdateCrossReferences.
        /// </summary>
        private event EventHandler<RenameEventArgs> AfterRenameEvent;
        private readonly ILazy<ICrossReferenceRenameService> _crossReferenceRenameService;
        private readonly ILazy<INameCreationService> _NameCreationService;
        private IProjectManager _projectManager;
        private IMessageBoxServiceIde _messageBoxService;
        private IProjectNameCreationServiceIde _projectNameCreationServiceIde;
        private IGlobalReferenceService _globalReferenceService;
        private IAliasCrossReferenceService _aliasCrossReferenceService;
        private IUndoManager _undoManager;
        private ICrossReferenceRebinderService _crossReferenceRebinderService;
        #endregion

        #region using default (externally injected) services

        /// <summary>
        /// Resolves both dependencies as lazy wrappers, so the underlying services are fetched on
        /// the first .Value access rather than at construction.
        /// </summary>
        public NameService() : this(ServiceContainerCF.GetServiceLazy<ICrossReferenceRenameService>(), ServiceContainerCF.GetServiceLazy<INameCreationService>())
        {
        }

        /// <summary>
        /// Both wrappers must be non-null; the services they wrap are only required when a report
        /// rename or a file name check runs.
        /// </summary>
        public NameService(ILazy<ICrossReferenceRenameService> crossReferenceRenameService, ILazy<INameCreationService> nameCreationService)
        {
            Assert.IsNotNull(crossReferenceRenameService, "Null parameter not allowed");
            Assert.IsNotNull(nameCreationService, "Null parameter not allowed");

            _crossReferenceRenameService = crossReferenceRenameService;
            _NameCreationService = nameCreationService;
        }

        /// <summary>
        /// Undoes the subscriptions made by Init. If UndoManager was never read, the field is still
        /// null and there is nothing to detach.
        /// </summary>
        ~NameService()
        {
            if (_undoManager == null)
            {
                return;
            }

            _undoManager.AfterUndo -= UndoHandler;
            _undoManager.AfterRedo -= UndoHandler;
        }

        #endregion

        #region INameService implementation

        /// <summary>
        /// The ??= caching keeps a resolved service for later calls. A null result is not cached,
        /// so the lookup is retried on the next access.
        /// </summary>
        private IProjectManager ProjectManager => _projectManager ??= ServiceContainerCF.GetServiceSafe<IProjectManager>();

        private IMessageBoxServiceIde MessageBox => _messageBoxService ??= ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

        /// <summary>
        /// Deliberately not cached: each read returns the currently active designer, which changes
        /// as the user switches editors, and is null when none is active.
        /// </summary>
        private static IDesignerHost DesignerHost
        {
            get
            {
                var designerEventService = ServiceContainerCF.GetServiceSafe<IDesignerEventService>();
                return designerEventService?.ActiveDesigner;
            }
        }

        private IProjectNameCreationServiceIde ProjectRenameService => _projectNameCreationServiceIde ??= ServiceContainerCF.GetService<IProjectNameCreationServiceIde>();

        public IGlobalReferenceService GlobalReferenceService => _globalReferenceService ??= ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();

        private IUndoManager UndoManager => _undoManager ??= ServiceContainerCF.GetServiceSafe<IUndoManager>();

        public ICrossReferenceRebinderService CrossReferenceRebinderService => _crossReferenceRebinderService ??= ServiceContainerCF.GetService<ICrossReferenceRebinderService>();

        /// <summary>
        /// Both undo and redo feed the same handler, which raises AfterRename for UndoRename units
        /// so listeners can re-sync cross references.
        /// </summary>
        private void AddUndoRedoEventHandler()
        {
            UndoManager.AfterUndo += UndoHandler;
            UndoManager.AfterRedo += UndoHandler;
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no project manager or no open
        /// project.
        /// </summary>
        private string GetProjectName()
        {
            return ProjectManager?.Project == null
                ? string.Empty
                : ProjectManager.Project.Name;
        }

        /// <summary>
        /// Returns an empty string for null input, or when no designer is active, even for objects
        /// that have a name.
        /// </summary>
        private string GetObjectName(object sender)
        {
            if (sender == null)
            {
                return string.Empty;
            }

            if (DesignerHost == null)
            {
                return string.Empty;
            }

            // Tested before FrameworkElement so that screens and designer items report the root
            // component's site name of the current screen instead of their own Name.
            if ((sender is IScreen) || (sender is DesignerItemBase))
            {
                return CurrentScreenName();
            }

            var element = sender as FrameworkElement;
            if (element != null)
            {
                return ObjectName(element);
            }

            // Fallback for non-WPF objects: reads a "Name" property through TypeDescriptor, or
            // returns an empty string if the type has none.
            return (string)GetPropertyValue(sender, NODE_OF_NAME, string.Empty);
        }

        /// <summary>
        /// An object may be renamed only if its type allows multiple instances (or has no designer
        /// info), does not carry NotRenamableAttribute, and either has a PeldevioDesignerAttribute
        /// or is a UIElement.
        /// </summary>
        private bool IsRenameAllowed(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (AreMultipleObjectsAllowed(obj) == false)
            {
                return false;
            }

            if (IsRenameAllowedByAttribute(obj) == false)
            {
                return false;
            }

            if (HasPeldevioDesignerAttribute(obj))
            {
                return true;
            }

            return obj is UIElement;
        }

        /// <summary>
        /// oldName is only used by the alias and report handlers; the others read the current name
        /// from the object itself. Handler order matters because the first one that returns true
        /// ends the rename.
        /// </summary>
        private void RenameObject(object sender, string newName, string oldName = null)
        {
            if (sender == null)
            {
                return;
            }
            var deconstructed = GetService(sender);
            var designerHost = deconstructed.Item1;
            var designerProjectItem = deconstructed.Item2;

            // Without a designer host, none of the handlers can validate the name against sibling
            // items, so nothing is renamed.
            if (designerHost == null)
            {
                return;
            }

            if (RenameProjectItem(designerProjectItem, newName, designerHost))
            {
                return;
            }

            if (RenameGlobalDataItemViaGlobalReference(sender as IGlobalDataItem, newName, designerHost))
            {
                return;
            }

            if (RenameAliasInstance(sender as AliasInstance, oldName, newName, designerHost))
            {
                return;
            }

            if (RenameAliasDefinition(sender as AliasDefinition, oldName, newName, designerHost))
            {
                return;
            }

            if (RenameReportViaSettings(sender as IReport, oldName, newName, designerHost))
            {
                return;
            }

            if (RenameStructTag(sender, newName))
            {
                return;
            }

            if (RenameNameCreationProposal(sender, newName, designerHost))
            {
                return;
            }

            // Last resort: a null FrameworkElement makes RenameUiElement return false, so an
            // unrecognised object is silently left unchanged.
            RenameUiElement(sender as FrameworkElement, newName, designerHost);
        }

        /// <summary>
        /// Prefers the designer host owned by the project item itself and falls back to the active
        /// designer only when the sender is not a project item or has no host.
        /// </summary>
        private (IPeldevioDesignerHost PeldevioDesignerHost, IDesignerProjectItem DesignerProjectItem) GetService(object sender)
        {
            IPeldevioDesignerHost designerHost = null;
            var designerProjectItem = sender as IDesignerProjectItem;
            if (designerProjectItem != null)
            {
                designerHost = designerProjectItem.DesignerHost;
            }

            if (designerHost == null)
            {
                designerHost = DesignerHost as IPeldevioDesignerHost;
            }
            return (designerHost, designerProjectItem);
        }

        /// <summary>
        /// Once the renamer reports it can handle the object, the result of TryRename is not
        /// inspected. The method returns true so that no other handler touches the object.
        /// </summary>
        private bool RenameStructTag(object arg, string newName)
        {
            var renamer = ServiceContainerCF.GetService<IStructuredTagRootRenamer>();

            if (!renamer.CanRename(arg))
            {
                return false;
            }

            renamer.TryRename(arg, newName);
            return true;
        }

        private bool RenameReportViaSettings(IReport report, string oldName, string newName, IPeldevioDesignerHost designerHost)
        {
            if (report == null)
            {
                return false;
            }

            // Reports are cross-referenced under a "Report." prefix; renaming report "Sales"
            // queries references whose SourceFullName is exactly "Report.Sales".
            var fullCrossRefName = "Report." + oldName;
            bool result;

            try
            {
                // The rename service decides from the existing ActionExecutable references whether
                // to proceed. Returning true on refusal stops the chain without renaming.
                if (_crossReferenceRenameService.Value.NameShouldBeUpdated<ICrossReferenceItem>(fullCrossRefName, name => GetDataItemCrossReferencesOnly(fullCrossRefName), CrossReferenceTypes.ActionExecutable.ToString()) == false)
                {
                    return true;
                }

                if (TryUpdateCrossReferencesAndName(oldName, newName, designerHost.RootComponent as ISubItems) == false)
                {
                    return true;
                }

                // The report name is changed before its references are rewritten from oldName to
                // newName.
                report.Name = newName;

                result = _crossReferenceRenameService.Value.UpdateNameByCrossReferences<ICrossReferenceItem>(oldName, newName, name => GetDataItemCrossReferencesOnly(fullCrossRefName), CrossReferenceTypes.ActionExecutable.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextsIde.Rename, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Information);
                return true;
            }

            // AfterRename is raised whether or not any reference was updated; the project is saved
            // only when the reference update reported a change.
            UpdateCrossReferences(report, oldName, newName);

            if (result)
            {
                ProjectManager.SaveProject(null);
            }
            return true;
        }

        private bool RenameAliasInstance(AliasInstance aliasInstance, string oldName, string newName, IPeldevioDesignerHost designerHost)
        {
            if (aliasInstance == null)
            {
                return false;
            }

            // Rejection by the uniqueness check still returns true, so the alias instance is not
            // treated as a plain UI element further down the chain.
            if (TryUpdateCrossReferencesAndName(oldName, newName, designerHost.RootComponent as ISubItems) == false)
            {
                return true;
            }

            AliasCrossReferenceService.TryRenameAliasInstance(designerHost, aliasInstance, oldName, newName);
            return true;
        }

        /// <summary>
        /// Lazily resolved like the other services. The setter lets a caller supply a different
        /// implementation before first use.
        /// </summary>
        public IAliasCrossReferenceService AliasCrossReferenceService
        {
            get => _aliasCrossReferenceService ?? (_aliasCrossReferenceService = ServiceContainerCF.GetService<IAliasCrossReferenceService>());
            set => _aliasCrossReferenceService = value;
        }

        private string ShowRenameDialog(string oldName)
        {
            // Both fields start with the old name, so confirming without editing returns the
            // unchanged name.
            var viewModel = new RenameDialogViewModel
                            {
                                OldName = oldName,
                                NewName = oldName,
                                InformationDescription = TextsIde.NewNameInformationText,
                                DialogTitle = TextsIde.Rename
                            };
            var dialog = new RenameDialogView(viewModel);

            var result = dialog.ShowDialog();

            if (result == true)
            {
                return viewModel.NewName;
            }

            // An empty result means cancel; callers treat an empty string as "do nothing".
            return string.Empty;
        }

        private void RenameObjectWithMessageBox(object sender, string oldName)
        {
            var newName = ShowRenameDialog(oldName);
            if (string.IsNullOrEmpty(newName))
            {
                return;
            }

            // The comparison ignores case, so "Motor" to "MOTOR" is dropped here. A case-only
            // rename is therefore only possible through RenameObject called directly.
            if (string.Compare(newName.ToUpper(CultureInfo.InvariantCulture), oldName.ToUpper(CultureInfo.InvariantCulture), StringComparison.Ordinal) != 0)
            {
                RenameObject(sender, newName, oldName);
            }
        }

        /// <summary>
        /// Asks for confirmation first, with "No" as the default button, then validates the name
        /// before changing anything.
        /// </summary>
        private void RenameProject(string newProjectName)
        {
            var result = MessageBox.Show(TextsIde.RenameProjectQuery, TextsIde.RenameProject, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button2);
            if (result != PeldevioDialogResult.Yes)
            {
                return;
            }

            var errorMessage = string.Empty;
            if (ProjectManager.IsValidProjectName(newProjectName, ref errorMessage) == false)
            {
                MessageBox.Show(errorMessage, TextsIde.RenameProject, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Information);
                return;
            }

            // The old name is captured before assignment so that AfterRename can report both
            // names; nothing is saved here.
            var oldProjectName = ProjectManager.Project.Name;
            ProjectManager.Project.Name = newProjectName;

            UpdateCrossReferences(ProjectManager.Project, oldProjectName, newProjectName);
        }

        /// <summary>
        /// Second stage of a global data rename, called after the name has passed validation.
        /// oldCrossRefName is the item's full name taken before the rename.
        /// </summary>
        private void RenameGlobalDataItemViaGlobalReference(IGlobalDataItem globalDataItem, string oldCrossRefName, string newName)
        {
            if (GlobalReferenceService == null)
            {
                return;
            }

            if (_crossReferenceRenameService.Value.NameShouldBeUpdated<ICrossReferenceItem>(oldCrossRefName, GetCrossReferences) == false)
            {
                return;
            }

            // The references are queried after the rename, using the old full name, since stored
            // references still carry the old source name.
            globalDataItem.Name = newName;

            var crossReferenceItems = GetCrossReferences(oldCrossRefName);
            foreach (var item in crossReferenceItems)
            {
                UpdateCrossReference(item, oldCrossRefName, newName);
            }
        }

        /// <summary>
        /// Keeps references whose source is the old full name, except those whose TargetName ends
        /// with "[GlobalData]"; ToArray fixes the set before any rebinding starts.
        /// </summary>
        private IEnumerable<ICrossReferenceItem> GetCrossReferences(string oldCrossRefName)
        {
            return GetDataItemCrossReferencesOnly(oldCrossRefName)
                  .Where(ci => ci.TargetName.EndsWith($"[{CrossReferenceTypes.GlobalData}]") == false).ToArray();
        }

        /// <summary>
        /// Resolves the referencing object by TargetFullName and skips the reference if that object
        /// cannot be found.
        /// </summary>
        private void UpdateCrossReference(ICrossReferenceItem crossReferenceItem, string oldCrossRefName, string newName)
        {
            var crossReferencedObject = GlobalReferenceService.GetObject<object>(crossReferenceItem.TargetFullName);
            if (crossReferencedObject == null)
            {
                return;
            }

            // The rebinder receives the part of SourceFullName before '[' joined to the new name
            // with "::". For example, source "A[x]" with new name "B" gives "A::B", and a source
            // with no '[' gives "::B".
            newName = GetMethodNameFromCrossReference(crossReferenceItem.SourceFullName) + "::" + newName;

            // Only a successful rebind marks the owning project item as changed, so untouched
            // items are not flagged dirty.
            if (CrossReferenceRebinderService.GetRebinder(crossReferenceItem, CrossReferenceTypes.ActionExecutable.ToString()).Rebind(crossReferencedObject, crossReferenceItem, newName, oldCrossRefName))
            {
                SetOwningProjectItemToDirty(crossReferenceItem);
            }
        }

        /// <summary>
        /// The owning project item is the part of TargetFullName before '['.
        /// </summary>
        private void SetOwningProjectItemToDirty(ICrossReferenceItem crossReferenceItem)
        {
            SetProjectItemDirty(GetMethodNameFromCrossReference(crossReferenceItem.TargetFullName));
        }

        /// <summary>
        /// Names that do not resolve to an IDesignerProjectItem are ignored; otherwise
        /// FireItemChanged notifies listeners that the item was modified.
        /// </summary>
        private static void SetProjectItemDirty(string projectFullName)
        {
            var projectItem = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(projectFullName) as IDesignerProjectItem;
            if (projectItem == null)
            {
                return;
            }
            projectItem.FireItemChanged();
        }

        /// <summary>
        /// Returns everything before the first '[', for example "Screen1[Action]" gives "Screen1",
        /// or an empty string when there is no '['.
        /// </summary>
        private static string GetMethodNameFromCrossReference(string crossReference)
        {
            var index = crossReference.IndexOf('[');
            return index < 0 ? string.Empty : crossReference.Substring(0, index);
        }

        /// <summary>
        /// Exact, case-sensitive match on SourceFullName across all references of type
        /// ICrossReferenceItem; evaluation is deferred until enumeration.
        /// </summary>
        private static IEnumerable<ICrossReferenceItem> GetDataItemCrossReferencesOnly(string fullCrossRefName)
        {
            var all = ServiceContainerCF.GetService<ICrossReferenceQueryService>().GetReferences<ICrossReferenceItem>();
            return all.Where(ci => ci.SourceFullName == fullCrossRefName);
        }

        /// <summary>
        /// Reads the project item from the active designer's IDesignerProjectItemService, then
        /// returns the site name of that item's own root component. Returns an empty string when
        /// the service has no instance.
        /// </summary>
        private static string CurrentScreenName()
        {
            var deSignerEventService = (IDesignerProjectItemService)DesignerHost.GetService(typeof(IDesignerProjectItemService));

            var designerProjectItem = deSignerEventService.Instance;
            if (designerProjectItem == null)
            {
                return string.Empty;
            }

            var rootComponent = designerProjectItem.DesignerHost.RootComponent;
            var site = rootComponent.Site;
            return site.Name;
        }

        private static string ObjectName(FrameworkElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }

            return element.Name;
        }

        /// <summary>
        /// Types without designer info count as allowing multiple instances, so only designer
        /// metadata with AllowMultiple false blocks renaming.
        /// </summary>
        private static bool AreMultipleObjectsAllowed(object obj)
        {
            var designerInfo = ServiceContainerCF.GetService<ITypeListService>().GetDesignerInfo(obj.GetType());

            return designerInfo == null || designerInfo.Metadata.AllowMultiple;
        }

        private static bool IsRenameAllowedByAttribute(object obj)
        {
            // The inherit flag is true, so NotRenamableAttribute on a base class also blocks
            // renaming of derived types.
            var isRenameAllowed = obj.GetType().GetCustomAttributes(typeof(NotRenamableAttribute), true).Length == 0;

            return isRenameAllowed;
        }

        private static bool HasPeldevioDesignerAttribute(object obj)
        {
            // Also searches base classes, so a PeldevioDesignerAttribute on an ancestor is enough.
            var attributes = obj.GetType().GetCustomAttributes(typeof(PeldevioDesignerAttribute), true);

            for (var i = 0; i < attributes.Length; i++)
            {
                var peldevioDesignerAttribute = attributes[i] as PeldevioDesignerAttribute;

                if (peldevioDesignerAttribute != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns defaultValue when the target is null or has no property of that name; otherwise
        /// returns the property value, which may itself be null.
        /// </summary>
        private static object GetPropertyValue(object target, string propertyName, object defaultValue)
        {
            if (target == null)
            {
                return defaultValue;
            }

            var pd = TypeDescriptor.GetProperties(target)[propertyName];
            if (pd == null)
            {
                return defaultValue;
            }

            return pd.GetValue(target);
        }

        private static bool SetScreenAsDirty(IDesignerProjectItem designerProjectItem)
        {
            if (designerProjectItem is not IScreenDesignerProjectItem screenDesignerProjectItem)
            {
                return false;
            }

            screenDesignerProjectItem.DesignerHost.SetDirty();
            return true;
        }

        /// <summary>
        /// Only screens and designer items are renamed as project items here; for anything else it
        /// returns false so the chain continues to the UI element handler.
        /// </summary>
        private bool RenameNameCreationProposal(object sender, string newName, IPeldevioDesignerHost designerHost)
        {
            if ((sender is IScreen) || (sender is DesignerItemBase))
            {
                return RenameProposalsAndProjects(designerHost, newName);
            }

            return false;
        }

        /// <summary>
        /// Looks up the project item behind the designer host. When there is none, it returns false
        /// and the rename falls through to RenameUiElement.
        /// </summary>
        private bool RenameProposalsAndProjects(IPeldevioDesignerHost designerHost, string newName)
        {
            if (((IDesignerProjectItemService)designerHost.GetService(typeof(IDesignerProjectItemService))).Instance is not { } designerProjectItem)
            {
                return false;
            }

            return RenameProjectItem(designerProjectItem, newName, designerHost);
        }

        /// <summary>
        /// First stage of a global data rename. Both the short name and the full name are captured
        /// before anything changes, because the second stage needs the old full name to find
        /// references.
        /// </summary>
        private bool RenameGlobalDataItemViaGlobalReference(IGlobalDataItem globalDataItem, string newName, IPeldevioDesignerHost designerHost)
        {
            if (globalDataItem == null)
            {
                return false;
            }

            var oldName = globalDataItem.Name;
            var oldCrossRefName = globalDataItem.FullName;

            if (TryUpdateCrossReferencesAndName(oldName, newName, designerHost.RootComponent as ISubItems) == false)
            {
                return true;
            }

            RenameGlobalDataItemViaGlobalReference(globalDataItem, oldCrossRefName, newName);
            return true;
        }
        /// <summary>
        /// Besides the uniqueness check, renderable controls must also have a name that is valid as
        /// a file name.
        /// </summary>
        private bool RenameUiElement(FrameworkElement element, string newName, IPeldevioDesignerHost designerHost)
        {
            if (element == null)
            {
                return false;
            }

            var oldName = element.Name;

            if (TryUpdateCrossReferencesAndName(oldName, newName, designerHost.RootComponent as ISubItems) == false)
            {
                return true;
            }

            if (element is Peldevio.ApplicationFramework.Controls.Controls.RenderableControl && IsFileNameValid(newName) == false)
            {
                return true;
            }

            // The undo unit is registered before the name changes. When there is no active undo
            // service, the rename still goes ahead but cannot be undone.
            var undo = new UndoRename(newName, oldName, TextsIde.Rename, designerHost);
            if (UndoManager.ActiveUndoService != null)
            {
                UndoManager.ActiveUndoService.RegisterUndoUnit(undo);
            }
            else
            {
                Log.Debug("Ignore Setting Name while project loading");
            }

            element.Name = newName;
            // AfterRename lets listeners update references to the element; the old name was read
            // before the assignment.
            UpdateCrossReferences(element, oldName, newName);
            return true;
        }

        private bool RenameAliasDefinition(AliasDefinition aliasDefinition, string oldName, string newName, IPeldevioDesignerHost designerHost)
        {
            if (aliasDefinition == null)
            {
                return false;
            }

            // AliasConstants.ArraySymbol is reserved and rejected with a message. Returning true
            // keeps the definition from reaching later handlers.
            if (newName == AliasConstants.ArraySymbol)
            {
                MessageBox.Show(string.Format(TextsIde.ReservedNameErrorMessage, newName), TextsIde.Rename, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Information);
                return true;
            }

            if (TryUpdateCrossReferencesAndName(oldName, newName, designerHost.RootComponent as ISubItems) == false)
            {
                return true;
            }

            // The actual alias rename is delegated to the IRenameAliases service of the designer
            // host, after validation succeeded.
            designerHost.GetService<IRenameAliases>().Rename(designerHost, aliasDefinition, oldName, newName);
            return true;
        }

        /// <summary>
        /// Collects alias references from three queries (by exact name, by decorated name, by
        /// custom name) and sorts them by SourceFullName. Duplicates across the queries are not
        /// removed.
        /// </summary>
        private IEnumerable<ICrossReferenceItem> GetAliasCrossReferenceItems(string oldCrossRefName)
        {
            const CrossReferenceTypes crossReferenceTypes = CrossReferenceTypes.ActionExecutable;

            var crossRefItems = new List<ICrossReferenceItem>();

            crossRefItems.AddRange(GetAliasCrossReferencesByCrossReferenceName(oldCrossRefName, crossReferenceTypes));
            crossRefItems.AddRange(GetAliasCrossReferencesByDecorationName(oldCrossRefName));
            crossRefItems.AddRange(GetAliasCrossReferencesByCustomName(oldCrossRefName));


            return crossRefItems.OrderBy(c => c.SourceFullName).ToList();
        }

        private static IEnumerable<ICrossReferenceItem> GetAliasCrossReferencesByCrossReferenceName(string oldCrossRefName, CrossReferenceTypes crossReferenceTypes)
        {
            var crossReferenceService = ServiceContainerCF.GetService<ICrossReferenceService>();

            // ActionExecutable is passed in, so the query covers the Command, Font, Image and
            // ActionExecutable categories, with an exact ordinal match on the source name.
            var categories = new[] { CrossReferenceTypes.Command.ToString(), CrossReferenceTypes.Font.ToString(), CrossReferenceTypes.Image.ToString(), crossReferenceTypes.ToString() };
            return crossReferenceService
              .GetReferences<IActionCrossReferenceItem>(categories).Where(ci => string.Compare(ci.SourceFullName, oldCrossRefName, StringComparison.Ordinal) == 0);
        }

        private IEnumerable<ICrossReferenceItem> GetAliasCrossReferencesByCustomName(string oldCrossRefName)
        {
            var crossReferenceService = ServiceContainerCF.GetService<ICrossReferenceService>();
            // Limited to categories whose provider does not support unpersisted validation; the
            // source name must match exactly.
            var categories = crossReferenceService.GetCategoryNames(provider => provider.SupportsUnpersistedValidation == false).ToArray();

            return crossReferenceService.GetReferences<ICustomCrossReferenceItem>(categories).Where(ci => oldCrossRefName.Equals(ci.SourceFullName));
        }

        private IEnumerable<ICrossReferenceItem> GetAliasCrossReferencesByDecorationName(string oldCrossRefName)
        {
            var crossReferenceService = ServiceContainerCF.GetService<ICrossReferenceService>();
            var categories = crossReferenceService.GetCategoryNames(provider => provider.SupportsUnpersistedValidation == false).ToArray();

            // Matches decorated references whose source starts with the old name followed by
            // AliasConstants.SearchPatternSymbol, which covers every decorated form of the alias.
            return crossReferenceService
              .GetReferences<IDecoratedCrossReferenceItem>(categories).Where(item => item.SourceFullName.StartsWith(oldCrossRefName + AliasConstants.SearchPatternSymbol));
        }

        /// <summary>
        /// Returns true when the rename may proceed: immediately for a case-only change, otherwise
        /// only if the name passes the uniqueness and validity checks.
        /// </summary>
        private bool TryUpdateCrossReferencesAndName(string oldName, string newName, ISubItems subItems)
        {
            if (TryUpdateNameIfNecessary(oldName, newName))
            {
                return true;
            }

            return TryRenameNameCreationProposal(newName, subItems, ProjectManager.Project);
        }
        /// <summary>
        /// True only for a pure case change, such as "Pump" to "PUMP". Identical names return
        /// false, so they still go through the uniqueness check.
        /// </summary>
        private static bool TryUpdateNameIfNecessary(string oldName, string newName)
        {
            if (oldName == newName)
            {
                return false;
            }

            if (oldName.ToLower(CultureInfo.InvariantCulture) == newName.ToLower(CultureInfo.InvariantCulture))
            {
                return true;
            }

            return false;
        }

        private bool TryRenameNameCreationProposal(string newName, ISubItems subItems, IProject project)
        {
            // When a dependency is unavailable, validation is skipped and the rename is allowed.
            if (ProjectRenameService == null || subItems == null || project == null)
            {
                return true;
            }

            var nameCreationString = string.Empty;
            bool isUnique = true;

            // A name equal to the project name, compared case-sensitively, is rejected even if
            // both uniqueness checks pass.
            if (newName.Equals(ProjectManager.Project.Name, StringComparison.Ordinal))
            {
                // Name of project must be not equal to screen name
                nameCreationString = TextsIde.NameSameAsProjectErrorMessage;
                isUnique = false;
            }

            // The || means the project-level check only runs when the sibling-level check passes;
            // either may fill nameCreationString with the reason shown to the user.
            if (ProjectRenameService.IsUniqueAndValidName(newName, subItems, ref nameCreationString) == false
              || ProjectRenameService.IsUniqueAndValidName(newName, project, ref nameCreationString) == false)
            {
                isUnique = false;
            }

            if (isUnique == false)
            {
                MessageBox.Show(nameCreationString, TextsIde.Rename, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Information);
            }
            return isUnique;
        }

        /// <summary>
        /// Shows the reason from the name creation service when the name is not a valid file name,
        /// then returns the verdict to the caller.
        /// </summary>
        private bool IsFileNameValid(string newName)
        {
            var nameCreationString = string.Empty;
            var isValid = _NameCreationService.Value.IsValidFileName(newName, ref nameCreationString);
            if (isValid == false)
            {
                MessageBox.Show(nameCreationString, TextsIde.Rename, PeldevioMessageBoxButtons.Ok, PeldevioMessageBoxIcon.Information);
            }
            return isValid;
        }

        /// <summary>
        /// Despite the name, this only raises AfterRename; listeners do any updating. Nothing is
        /// raised when obj is null or there are no subscribers.
        /// </summary>
        private void UpdateCrossReferences(object obj, string oldName, string newName)
        {
            if (AfterRenameEvent != null)
            {
                if (obj != null)
                {
                    AfterRenameEvent(this, new RenameEventArgs(obj, oldName, newName));
                }
            }
        }

        /// <summary>
        /// The names are swapped because undo returns the element from NewName to OldName. The same
        /// order is used for redo.
        /// </summary>
        private void UndoHandler(object sender, UndoEventArgs e)
        {
            var rename = e.UndoUnit as UndoRename;
            if (rename != null)
            {
                UpdateCrossReferences(rename.FrameworkElement, rename.NewName, rename.OldName);
            }
        }
        #endregion

        #region INameService implementation

        /// <summary>
        /// Must be called once before undo or redo can raise AfterRename; calling it again adds
        /// duplicate handlers.
        /// </summary>
        void INameService.Init()
        {
            AddUndoRedoEventHandler();
        }

        string INameService.GetProjectName()
        {
            return GetProjectName();
        }

        string INameService.GetObjectName(object sender)
        {
            return GetObjectName(sender);
        }
     
        bool INameService.IsRenameAllowed(object obj)
        {
            return IsRenameAllowed(obj);
        }

        /// <summary>
        /// Public entry point for the handler chain; oldName may be null for callers whose objects
        /// supply their own current name.
        /// </summary>
        void INameService.RenameObject(object sender, string newName, string oldName)
        {
            RenameObject(sender, newName, oldName);
        }

        /// <summary>
        /// Shows the rename dialog, then renames unless the dialog was cancelled or the name
        /// changed only in case.
        /// </summary>
        void INameService.RenameObjectWithMessageBox(object sender, string oldName)
        {
            RenameObjectWithMessageBox(sender, oldName);
        }

        void INameService.RenameProject(string newProjectName)
        {
            RenameProject(newProjectName);
        }

        string INameService.ShowRenameDialog(string oldName)
        {
            return ShowRenameDialog(oldName);
        }

        /// <summary>
        /// Forwards subscriptions to the private event so that UpdateCrossReferences is the only
        /// place it is raised.
        /// </summary>
        event EventHandler<RenameEventArgs> INameService.AfterRename
        {
            add
            {
                AfterRenameEvent += value;
            }

            remove
            {
                AfterRenameEvent -= value;
            }
        }

        #endregion
    }
}
