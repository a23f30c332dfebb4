/*
 * Keeps the IDE's registry of available actions: public methods found on registered types become
 * IActionInfo entries in ActionInfos, and those entries become IAction instances on request.
 * InitDefaultActionTypes rebuilds the registry by clearing it and replaying the types recorded
 * through AddActionTypeFromTool and AddActionType, adding the none action, applying a pending sort
 * and registering designer, control and device types. Creation looks up the supported entry,
 * builds an ActionMethodInfo from the matching attributed method and, where needed, fills its
 * ObjectName. The service also keeps a capped list of recent actions persisted through the
 * settings service. It also loads per-type action templates from XML and merges their actions into
 * an object's action list by event name, wrapping duplicates into a MultiAction.
 */
using log4net;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Actions;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Serialization;
using Core.Api.Actions.Interfaces;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Action
{
    /// <summary>Service that registers, creates and keeps track of the available actions.</summary>
    public partial class ActionService : NotifyPropertyChangedCF, IActionService
    {
        /// <summary>
        /// Only stored by the constructor; nothing in this class reads it.
        /// </summary>
        private readonly IFeatureSecurityServiceIde                 featureSecurityServiceIde;

        /// <summary>Name of the close screen action.</summary>
        public const string ActionCloseScreen = "ActionCloseScreen";
        private const string RecentActionSettingFile = "RecentActions.xml";                                    //stores recent actions
        private const int RecentActionMax = 4;                                                                  //the number of recent actions to keep

        /// <summary>
        /// Shared by all instances; it logs a missing type list service and template files that
        /// cannot be read.
        /// </summary>
        private static readonly ILog                                log = LogManager.GetLogger(typeof(ActionService));
        /// <summary>
        /// Resolved lazily, and read only while a type is registered, to decide which methods are
        /// skipped as gaps.
        /// </summary>
        private readonly ILazy<ISystemGenerationService>            systemGenerationService;

        /// <summary>
        /// Created on first access through ActionInfos. It holds every registered action, including
        /// unsupported ones, which the supported views filter out.
        /// </summary>
        private         List<IActionInfo>                           actionInfos;
        /// <summary>
        /// Most recent entry first, at most RecentActionMax entries. The entries are clones whose
        /// GroupName has been replaced.
        /// </summary>
        private readonly List<IActionInfo>                          recentActionInfos;

        /// <summary>
        /// Both are set by AddNoneAction and stay null until it runs.
        /// </summary>
        private IAction                                             noneAction;
        private IActionInfo                                         noneActionInfo;
        private bool                                                executeUpdateVariableOderNameValue = false;     //flag telling that the action infos need sorting

        /// <summary>
        /// Backing delegate for ActionChanged; FireActionChanged invokes it with the action owner
        /// as sender.
        /// </summary>
        private EventHandler                                        actionChanged;

        private List<Type>                                          actionTypes;                                    //list of all action type
        private List<Type>                                          deviceActionTypes;                              //list of device action

        /// <summary>
        /// Created on the first lookup in GetLocalizedResourceName that reaches the Tools fallback,
        /// then reused.
        /// </summary>
        private ResourceManager                                     toolsResourceMgr = null;
        private LocalizationHelper                                  localizationHelper = null;
        /// <summary>
        /// Cache from an object's runtime type to the templates loaded for it. An empty array is
        /// cached too, so a type without a template file is not probed again.
        /// </summary>
        private Dictionary<Type, IActionTemplate[]>                 actionTemplates;
        private string                                              actionTemplateDirectory;

        /// <summary>Constructor</summary>
        public ActionService() : this(ServiceContainerCF.GetService<IFeatureSecurityServiceIde>(), ServiceContainerCF.GetServiceLazy<ISystemGenerationService>()) { }

        /// <summary>Constructor(for Unit test)</summary>
        /// <param name="featureSecurityServiceIde">security service</param>
        /// <param name="systemGenerationService">system generation service</param>
        public ActionService(IFeatureSecurityServiceIde featureSecurityServiceIde, ILazy<ISystemGenerationService> systemGenerationService)
        {
            // Both dependencies are checked, the security service before any field is set.
            Assert.IsNotNull(featureSecurityServiceIde);

            // initialize and store member of action
            this.recentActionInfos = new List<IActionInfo>();
            // Points the callback on Action at FireActionChanged, so action changes reported there
            // reach this service's ActionChanged subscribers.
            Action.ActionChangedCallback = this.FireActionChanged;
            this.systemGenerationService = systemGenerationService;

            // initialize the member of
            this.featureSecurityServiceIde = featureSecurityServiceIde;
            this.executeUpdateVariableOderNameValue = false;
            Assert.IsNotNull(systemGenerationService);
        }

        /// <summary>
        /// Created on first use; GetLocalizedResourceName casts it to LocalizationHelperCF for its
        /// last lookup step.
        /// </summary>
        public LocalizationHelper LocalizationHelper
        {
            get { return this.localizationHelper ?? (this.localizationHelper = new LocalizationHelper()); }
        }

        /// <summary>Actions of Tools assembly</summary>
        public List<Type> ToolsActionTypes => this.actionTypes ?? (this.actionTypes = new List<Type>());

        /// <summary>Get NoneAction</summary>
        protected virtual IAction NoneAction
        {
            get { return this.noneAction; }
        }

        /// <summary>Get the supported actions list.</summary>
        protected virtual List<IActionInfo> ActionInfos
        {
            // The live list: RegisterActionTypes sorts it in place, and callers that receive it
            // through IActionService see the same instance.
            get { return this.actionInfos ?? (this.actionInfos = new List<IActionInfo>()); }
        }

        /// <summary>Get the recent action list.</summary>
        protected virtual IEnumerable<IActionInfo> RecentActions
        {
            // Returns the list itself and not a copy, so later AddRecentAction or
            // LoadRecentActions calls show through an enumeration that is kept.
            get { return this.recentActionInfos; }
        }

        private IEnumerable<IActionInfo> ActionInfoSupported
        {
            // Deferred query: each enumeration calls IsSupported again on every entry, so the
            // result follows the current state of each info.
            get { return this.ActionInfos.Where(a => a.IsSupported()); }
        }

        private List<Type> ActionTypeOfDevice
        {
            // Types recorded through IActionService.AddActionType;
            // RegisterActionTypesFromReferencedAssemblies registers them again after each reset.
            get { return this.deviceActionTypes ?? (this.deviceActionTypes = new List<Type>()); }
        }

        private Dictionary<Type, IActionTemplate[]> ActionTemplates
        {
            // Filled only by GetActionTemplates; nothing here removes an entry.
            get { return this.actionTemplates ?? (this.actionTemplates = new Dictionary<Type, IActionTemplate[]>()); }
        }

        private string ActionTemplateDirectory
        {
            get
            {
                // Computed once from the common documents folder and the default template
                // subfolder, then reused for every template file and relative image path.
                if (string.IsNullOrEmpty(actionTemplateDirectory))
                {
                    actionTemplateDirectory = Path.Combine(PeldevioApplicationDT.PeldevioApplicationCommonDocuments, ActionTemplate.DefaultActionTemplateDirectory);
                }
                return actionTemplateDirectory;
            }
        }

        private IPeldevioDesignerHost ActiveDesigner
        {
            // Looks the designer event service up on every access and casts its active designer to
            // IPeldevioDesignerHost; the result is null when no designer is active.
            get { return (IPeldevioDesignerHost)ServiceContainerCF.GetService<IDesignerEventService>().ActiveDesigner; }
        }

        /// <summary>The event that occurs when the actions information is changed</summary>
        protected virtual event EventHandler ActionChanged
        {
            // The accessors go through the delegate field, so explicit interface subscriptions end
            // up in the same invocation list.
            add { this.actionChanged += value; }
            remove { this.actionChanged -= value; }
        }

        /// <summary>Update parameter names in the actions of an object.</summary>
        /// <param name="actionObject">object which owns actions</param>
        /// <param name="oldName">old name</param>
        /// <param name="newName">new name</param>
        /// <returns>True if any actions were updated, false otherwise</returns>
        public bool UpdateParamNameInActions(object actionObject, string oldName, string newName)
        {
            // A new renamer is made per call. Only when it reports a change is the owner's project
            // item marked changed, so unchanged objects raise no item event.
            var renamer = new ActionRenamer();
            var output = renamer.UpdateParamNameInActions(actionObject, oldName, newName);
            if (output)
            {
                SetProjectItemDirty(actionObject);
            }
            return output;
        }

        /// <summary>
        /// Same flow as UpdateParamNameInActions, but the renamer updates parameter values instead
        /// of parameter names.
        /// </summary>
        public bool UpdateParamValueInActions(object actionObject, string oldName, string newName)
        {
            var renamer = new ActionRenamer();
            var output = renamer.UpdateParamValueInActions(actionObject, oldName, newName);
            if (output)
            {
                SetProjectItemDirty(actionObject);
            }
            return output;
        }

        /// <summary>Add NoneAction.</summary>
        protected virtual void AddNoneAction()
        {
            // NoAction is registered like any other type. Its entry is then found by the fixed
            // NoActionName and built with the support check suppressed, because the ordinary
            // CreateAction path returns null for NoAction.
            AddActionType(typeof(NoAction));
            noneActionInfo = this.ActionInfos.Find(a => a.ActionName == ActionMethodInfo.NoActionName);
            noneAction = this.CreateAction(noneActionInfo.ActionName, true);
        }

        /// <summary>create MultiAction.</summary>
        /// <returns>MultiAction</returns>
        protected virtual IMultiAction CreateMultiAction()
        {
            return new MultiAction();
        }

        /// <summary>create ConditionAction.</summary>
        /// <returns>ConditionAction</returns>
        protected virtual IConditionAction CreateConditionAction()
        {
            return new ConditionAction();
        }

        /// <summary>Get default action.</summary>
        /// <param name="actionType">action of type</param>
        /// <returns>action</returns>
        protected virtual IAction GetDefaultAction(Type actionType)
        {
            // The first registered entry of exactly this type whose Default flag is set.
            var actionInfo = this.GetDefaultActionInfo(actionType);
            if (actionInfo == null)
            {
                return null;
            }
            // Built straight from the method attributes, with none of CreateAction's support check
            // or ObjectName setup.
            return CreateIActionFrom(actionInfo);
        }

        /// <summary>Get the actions of a type</summary>
        /// <param name="actionType">action type</param>
        /// <returns>supported actions</returns>
        protected virtual List<IActionInfo> GetActions(Type actionType)
        {
            // Matches the exact type only; entries registered for base types or interfaces of
            // actionType are not returned.
            List<IActionInfo> list = new List<IActionInfo>();

            // Applies any pending sort first, so the returned entries follow the sorted order.
            RegisterActionTypes();

            foreach (var item in this.ActionInfos)
            {
                if (item.ActionType == actionType)
                {
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>Returns all Action classes for certain designated object</summary>
        /// <param name="frameworkElement">object that holds Action</param>
        /// <returns>full action list</returns>
        protected virtual IList<IAction> GetFullActionList(object frameworkElement)
        {
            // Flattens one level: only instances of the MultiAction class are replaced by their
            // inner actions. Example: [A, Multi{B, C}, D] gives [A, B, C, D], and a MultiAction
            // nested inside B would stay as it is.
            var actionList = GetActionList(frameworkElement);
            IList<IAction> outputList = new List<IAction>();
            foreach (var action in actionList)
            {
                if (action is MultiAction multiAction)
                {
                    foreach (var inner in multiAction.Actions)
                    {
                        outputList.Add(inner);
                    }
                }
                else
                {
                    outputList.Add(action);
                }
            }
            return outputList;
        }

        /// <summary>
        /// Get all supported actions in the assemblies
        /// </summary>
        /// <returns>all supported action list</returns>
        protected virtual IEnumerable<IActionInfo> GetAllSupportedActions()
        {
            // Hands back the deferred filter, so support is checked again each time the result is
            // enumerated.
            return this.ActionInfoSupported;
        }

        /// <summary>Creates an IAction instance for the specified action name.</summary>
        /// <param name="actionName">action name</param>
        /// <returns>CreateAction</returns>
        protected virtual IAction CreateAction(string actionName)
        {
            // Goes through the support check, so NoAction and unknown names give null.
            return CreateAction(actionName, false);
        }

        /// <summary>Creates an IAction instance for the specified action name and operate for event.</summary>
        /// <param name="actionName">action name</param>
        /// <param name="eventName">method name</param>
        /// <returns>CreateAction</returns>
        protected virtual IAction CreateAction(string actionName, string eventName)
        {
            // When a result exists, its ActionMethodInfo is tagged with the event name, so merge
            // and lookup code can find it by event.
            IAction output = this.CreateAction(actionName, false);
            if (output != null && output.ActionMethodInfo != null)
            {
                output.ActionMethodInfo.EventName = eventName;
            }
            return output;
        }

        /// <summary>add action type.</summary>
        /// <param name="actionType">action type</param>
        protected virtual void AddActionType(Type actionType)
        {
            // Registers the methods of the type in ActionInfos without recording the type in the
            // tool or device list.
            this.RegisterActionType(actionType);
        }

        /// <summary>Delete supported action type.</summary>
        /// <param name="actionType">action type</param>
        protected virtual void RemoveActionType(Type actionType)
        {
            // Removes only the ActionInfos entries; a type recorded in ToolsActionTypes or
            // ActionTypeOfDevice is registered again by the next InitDefaultActionTypes.
            UnregisterActionType(actionType);
        }

        /// <summary>Get IActionInfo that corresponds to ActionName.</summary>
        /// <param name="actionName">action name</param>
        /// <returns>GetActionInfo</returns>
        protected virtual IActionInfo GetActionInfo(string actionName)
        {
            return this.FindActionInfo(actionName);
        }

        /// <summary>Retrieves IActionEditor that belongs to ActionName.</summary>
        /// <param name="actionName">action name</param>
        /// <returns>action editor</returns>
        protected virtual IActionEditor CreateActionEditor(string actionName)
        {
            // Null, empty and unknown names all give null instead of throwing.
            if (string.IsNullOrEmpty(actionName))
            {
                return null;
            }

            IActionInfo actionInfo = this.FindActionInfo(actionName);

            if (actionInfo == null)
            {
                return null;
            }

            IActionEditor editor = null;

            var editorType = actionInfo.EditorType;
            if (editorType != null)
            {
                // The editor is made with the type's parameterless constructor. When the type does
                // not implement IActionEditor, the as-cast gives null and null is returned.
                editor = Activator.CreateInstance(editorType) as IActionEditor;
                if (editor != null)
                {
                    editor.ActionName = actionInfo.ActionName;
                }
            }

            return editor;
        }

        /// <summary>Delete all Action.</summary>
        protected virtual void ClearActionTypes()
        {
            // Empties only ActionInfos; the recorded tool and device type lists, the recent
            // actions and the template cache are kept.
            this.ActionInfos.Clear();
        }

        /// <summary>Returns description of Action.</summary>
        /// <param name="actionObject">object which owns actions</param>
        /// <returns>description away</returns>
        protected virtual string GetActionDescription(object actionObject)
        {
            var description = string.Empty;
            // Read through TypeDescriptor, so the value comes from the object's property
            // descriptors. A missing property gives an empty string; a value that is not a string
            // gives null because of the as-cast.
            var property = TypeDescriptor.GetProperties(actionObject)["ActionDescription"];
            if (property != null)
            {
                description = property.GetValue(actionObject) as string;
            }

            return description;
        }

        /// <summary>Call whenever corresponding Action information changes.</summary>
        /// <param name="actionObject">object which owns actions</param>
        protected virtual void FireActionChanged(object actionObject)
        {
            // Raised with the action owner as sender and empty arguments; with no subscribers
            // nothing happens.
            if (this.actionChanged != null)
            {
                this.actionChanged(actionObject, EventArgs.Empty);
            }
        }

        /// <summary>Returns Action List.</summary>
        /// <param name="obj">object</param>
        /// <returns>action list</returns>
        protected virtual ActionList GetActionList(object obj)
        {
            // Both accessors go through ActionLinkHelper, so overriding them changes where
            // GetFullActionList and ApplyActionTemplate read and write an object's actions.
            return ActionLinkHelper.GetActionList(obj);
        }

        /// <summary>Registers Action List.</summary>
        /// <param name="obj">object</param>
        /// <param name="actionList">action list</param>
        protected virtual void SetActionList(object obj, ActionList actionList)
        {
            ActionLinkHelper.SetActionList(obj, actionList);
        }

        /// <summary>Update object name in actions .</summary>
        /// <param name="actionObject">object which owns actions</param>
        /// <param name="oldName">Old name</param>
        /// <param name="newName">New name</param>
        /// <param name="updateCausedByRenaming">true if update is caused by renaming, otherwise false</param>
        /// <returns>True if actions for the object changed, else false</returns>
        protected virtual bool UpdateObjectNameInActions(object actionObject, string oldName, string newName, bool updateCausedByRenaming = false)
        {
            // Renames references to the object in its actions; updateCausedByRenaming is passed
            // through to the renamer unchanged.
            var renamer = new ActionRenamer();
            var output = renamer.UpdateObjectNameInActions(actionObject, oldName, newName, updateCausedByRenaming);
            if (output)
            {
                SetProjectItemDirty(actionObject);
            }
            return output;
        }

        /// <summary>Put action into recent actions list.</summary>
        /// <param name="action">recent action</param>
        protected virtual void AddRecentAction(IActionInfo action)
        {
            // Checked in order: null, the none action, then an entry already listed under the same
            // ActionName; each of these leaves the list as it is.
            if (action == null)
                return;

            if (action == NoneAction)
                return;

            if (recentActionInfos.Any(a => a.ActionName == action.ActionName))
                return;

            // The cap is applied by dropping the last, oldest entry. Example: with [D, C, B, A]
            // listed, adding E leaves [E, D, C, B].
            if (recentActionInfos.Count >= RecentActionMax)
            {
                recentActionInfos.RemoveAt(recentActionInfos.Count - 1);
            }
            // Only infos that implement ICloneable are added, so setting the recent-actions group
            // name changes a copy and the registered entry keeps its own group.
            var cloneable = action as ICloneable;
            if (cloneable == null)
                return;
            var cloned = (IActionInfo)cloneable.Clone();
            cloned.GroupName = TextsIde.RecentActionsGroupName;
            recentActionInfos.Insert(0, cloned);
        }

        /// <summary>Load recent actions.</summary>
        protected virtual void LoadRecentActions()
        {
            //Clear existing recent actions
            this.recentActionInfos.Clear();

            //Load from Settings file
            var actionNames = ServiceContainerCF.GetService<IFileSettingsService>().LoadUserSettings(RecentActionSettingFile) as List<string>;
            //No settings found
            if (actionNames == null)
            {
                return;
            }

            IActionInfo actionInfo = null;
            foreach (var actionName in actionNames)
            {
                // Saved names are matched against the Name of supported entries only, so names of
                // actions that are unknown or no longer supported are dropped.
                actionInfo = ActionInfoSupported.FirstOrDefault(info => info.Name == actionName);
                if (actionInfo is not null)
                {
                    AddRecentAction(actionInfo);
                }
            }
        }

        /// <summary>Save recent actions.</summary>
        protected virtual void SaveRecentActions()
        {
            // Stores only the Name of each recent entry; LoadRecentActions maps these names back
            // to supported infos.
            var actionName = new List<string>();
            foreach (var action in this.recentActionInfos)
            {
                actionName.Add(action.Name);
            }
            ServiceContainerCF.GetService<IFileSettingsService>().SaveUserSettings(actionName, RecentActionSettingFile);
        }

        /// <summary>
        /// Finds the action templates for a specified action object.
        /// </summary>
        /// <param name="actionObject">Object to look for action templates.</param>
        /// <returns>Collection of found the action templates.</returns>
        protected virtual IEnumerable<IActionTemplate> GetActionTemplates(object actionObject)
        {
            // Templates are cached by the exact runtime type, so a null actionObject throws here.
            // Each runtime type reads its own file at most once per service instance.
            Type type = actionObject.GetType();
            if (!this.ActionTemplates.TryGetValue(type, out var templatesForType))
            {
                templatesForType = this.LoadActionTemplatesForType(type);
                this.ActionTemplates.Add(type, templatesForType);
            }
            return templatesForType;
        }

        /// <summary>
        /// Adds the action template actions into the existing action list for the specified action object.
        /// </summary>
        /// <param name="actionObject">Action object to which the action template should be applied.</param>
        /// <param name="template">Template to add.</param>
        /// <param name="actions">The actions list into which the templates actions should be merged.</param>
        /// <returns>Boolean indicating whether template has been applied.</returns>
        protected virtual bool ApplyActionTemplate(object actionObject, IActionTemplate template, ActionList actions = null)
        {
            // Null template, null template actions or null owner return false without touching any
            // list.
            if (template == null)
            {
                return false;
            }
            if (template.Actions == null)
            {
                return false;
            }
            if (actionObject == null)
            {
                return false;
            }

            // With a caller-supplied list, merging happens in that list and it is not written back
            // to the object; otherwise the object's current list is read, edited and stored again
            // below.
            var activeActions = actions ?? GetActionList(actionObject);

            foreach (var action in template.Actions)
            {
                // Template multi actions are flattened here, so MergeAction receives single
                // actions from this path.
                if (action is IMultiAction multiAction)
                {
                    // Each inner action of the multi action is merged on its own.
                    foreach (var innerAction in multiAction.Actions)
                    {
                        MergeAction(actionObject, innerAction, activeActions);
                    }
                }
                else
                {
                    MergeAction(actionObject, action, activeActions);
                }
            }

            // Written back only when this method fetched the list itself; a caller-supplied list
            // stays the caller's to store.
            if (actions == null)
            {
                SetActionList(actionObject, activeActions);
            }

            // True means the template was applied, even if MergeAction skipped every action
            // because of a missing or unknown event.
            return true;
        }

        /// <summary>Create Action.</summary>
        /// <param name="actionInfo">action name</param>
        /// <returns>action</returns>
        private static IAction CreateIActionFrom(IActionInfo actionInfo)
        {
            // Looks at every public method of the action type, inherited ones included, and uses
            // the first one that carries an ActionAttribute and whose name matches.
            foreach (var memberInfo in actionInfo.ActionType.GetMethods())
            {
                // Attributes are looked up with inheritance; only the first one found on the
                // method is used below.
                var attributes = (ActionAttribute[])memberInfo.GetCustomAttributes(typeof(ActionAttribute), true);
                if (attributes.Length == 0)
                {
                    continue;
                }

                // A method matches by its own name or by the attribute's VNextMemberName. Example:
                // for method Foo with VNextMemberName Bar, an info with MemberName Foo or Bar
                // matches and the built method info is named Bar.
                if (actionInfo.MemberName != memberInfo.Name)
                {
                    if (actionInfo.MemberName != attributes[0].VNextMemberName)
                    {
                        continue;
                    }
                }

                string memberName = attributes[0].VNextMemberName;
                if (memberName == null)
                {
                    memberName = memberInfo.Name;
                }

                // The method info takes the VNextMemberName when one is set, otherwise the method
                // name, as in GetActionMemberName.
                var methodInfo = new ActionMethodInfo(memberName);

                // add parameter
                var parameters = memberInfo.GetParameters();
                var parameterInfo = new ActionParameterInfoList();
                for (var i = 0; i < parameters.Length; ++i)
                {
                    var param = parameters[i];
                    parameterInfo.Add(CreateActionParameterInfoFrom(param));
                }

                var attribute = attributes[0];
                methodInfo.ActionParameterInfo = parameterInfo;
                methodInfo.ReferenceType = attribute.ReferenceType;
                // The provider type is stored as its assembly-qualified name string, or an empty
                // string when the attribute has none.
                methodInfo.ObjectPathProvider = attribute.ObjectPathProvider != null ? attribute.ObjectPathProvider.AssemblyQualifiedName : string.Empty;
                methodInfo.ExplicitAuditTrail = attribute.ExplicitAuditTrail;
                methodInfo.IsAsync = attribute.IsAsync;

                // The action gets the registry's ActionName, which can differ from the member name
                // stored in its method info.
                IAction action = new Action(methodInfo);
                action.Name = actionInfo.ActionName;
                return action;
            }

            // can't find member
            return null;
        }

        /// <summary>Create actionparameterinfo.</summary>
        /// <param name="info">read parameter info of action</param>
        /// <returns>ActionParameterInfo</returns>
        private static IActionParameterInfo CreateActionParameterInfoFrom(ParameterInfo info)
        {
            // Copies only type, name and position of the parameter; default values and modifiers
            // are not carried over.
            return new ActionParameterInfo() { ParameterType = info.ParameterType, ParameterName = info.Name, Position = info.Position };
        }

        private static bool IsInterface(Type typeContainingObject)
        {
            return typeContainingObject.IsInterface;
        }

        private static string GetObjectNameUsingTypeGlobalReferences(Type typeContainingObject)
        {
            // Uses GetServiceSafe, and with no global reference service the name stays null.
            IGlobalReferenceService globalReferenceService = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();

            if (globalReferenceService == null)
            {
                return null;
            }

            // GetObjects is generic, so it is called through reflection with the action type as
            // the type argument and true as its bool argument; only the first returned object is
            // used.
            object activeObjectToAssignToOtherInstance = ((object[])typeof(IGlobalReferenceService).GetMethod(nameof(IGlobalReferenceService.GetObjects), new[] { typeof(bool) }).MakeGenericMethod(typeContainingObject).Invoke(globalReferenceService, new object[] { true })).FirstOrDefault();

            if (activeObjectToAssignToOtherInstance == null)
            {
                return null;
            }
            // A sited component gives its site name and an output device gives its Name; any other
            // object, or a component without a site, gives null.
            if (activeObjectToAssignToOtherInstance is IComponent component && component.Site != null)
            {
                return component.Site.Name;
            }

            if (activeObjectToAssignToOtherInstance is IOutputDevice outputDevice)
            {
                return outputDevice.Name;
            }

            return null;
        }

        private static void SetProjectItemDirty(object a)
        {
            // A null designer name becomes an empty string before the project item lookup; when no
            // item is found, nothing is raised.
            string designerName = a.GetDesignerName() ?? string.Empty;
            IProjectItem item = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(designerName);
            if (item != null)
            {
                item.FireItemChanged();
            }
        }

        /// <summary>Registers Actions of standard initialization.</summary>
        private void RegisterInitialActions()
        {
            // Order matters: the list is cleared first, recorded tool types come next, the none
            // action is registered after them, then recorded device types. The pending sort runs
            // before the type list service's designers, controls and devices are added, so those
            // last entries are not part of that sort.
            this.ClearActionTypes();

            this.RegisterActionTypesOfTools();

            this.AddNoneAction();

            this.RegisterActionTypesFromReferencedAssemblies();

            this.RegisterActionTypes();

            this.RegisterDeviceActions();
        }

        private void RegisterDeviceActions()
        {
            // Without the service the error is logged and device registration is skipped; the
            // actions registered earlier stay.
            ITypeListService typeListService = ServiceContainerCF.GetServiceSafe<ITypeListService>();

            if (typeListService == null)
            {
                log.Error("type list service is null");
                return;
            }

            // Designers, controls and devices are collected into one list and each type is
            // registered in that order.
            var outputTypes = new List<ITypeInfo>();
            outputTypes.AddRange(typeListService.GetDesigners());
            outputTypes.AddRange(typeListService.GetControls());
            outputTypes.AddRange(typeListService.GetDevices());

            foreach (ITypeInfo info in outputTypes)
            {
                this.RegisterActionType(info.Type);
            }
        }

        /// <summary>Sorts the registered actions, except the first one, when a sort is pending.</summary>
        private void RegisterActionTypes()
        {
            // Runs only while the pending-sort flag is set, and clears the flag before sorting, so
            // repeated calls sort once.
            if (this.executeUpdateVariableOderNameValue == false)
            {
                return;
            }

            // The default comparer uses the IComparable implementation of the info objects.
            IComparer<IActionInfo> comparer = Comparer<IActionInfo>.Default;

            this.executeUpdateVariableOderNameValue = false;
            // Sorts from index 1 onward and keeps the entry at index 0 in place. Example: with
            // five entries, positions 1 to 4 are reordered.
            this.ActionInfos.Sort(1, ActionInfos.Count - 1, comparer);
        }

        /// <summary>Returns the action name of the attribute.</summary>
        /// <param name="actionAttribute">action attribute</param>
        /// <returns>action name</returns>
        private string GetActionName(ActionAttribute actionAttribute)
        {
            return actionAttribute.Name;
        }

        /// <summary>Method name to retrieve.</summary>
        /// <param name="actionAttribute">action attribute</param>
        /// <param name="memberInfo">member info</param>
        /// <returns>member name</returns>
        private string GetActionMemberName(ActionAttribute actionAttribute, MemberInfo memberInfo)
        {
            // Returns VNextMemberName when set, otherwise the member's own name; CreateIActionFrom
            // uses the same rule.
            string memberName = actionAttribute.VNextMemberName;
            if (memberName == null)
            {
                memberName = memberInfo.Name;
            }
            return memberName;
        }

        /// <summary>Parse information on Action category.</summary>
        /// <param name="actionAttribute">action attribute</param>
        /// <returns>attribute name</returns>
        private string GetActionGroupName(ActionAttribute actionAttribute)
        {
            return actionAttribute.GroupName;
        }

        /// <summary>Parse the description of the Action.</summary>
        /// <param name="actionAttribute">action attribute</param>
        /// <returns>attribute description</returns>
        private string GetDescription(ActionAttribute actionAttribute)
        {
            return actionAttribute.Description;
        }

        /// <summary>Name of the text resource assembly.</summary>
        /// <param name="actionAttribute">action attribute</param>
        /// <returns>retrieving attribute name</returns>
        private string GetAssemblyName(ActionAttribute actionAttribute)
        {
            return actionAttribute.TextResourceAssembly;
        }

        /// <summary>Name of resource.</summary>
        /// <param name="actionAttribute">read attribute</param>
        /// <returns>name of parsing attribute from resource</returns>
        private string GetTextResourceName(ActionAttribute actionAttribute)
        {
            return actionAttribute.TextResourceName;
        }

        /// <summary>Read present resource value.</summary>
        /// <param name="resourceSource">type of resource source</param>
        /// <param name="text">without resource of text</param>
        /// <param name="assemblyName">namespace</param>
        /// <param name="resource">name of the resource</param>
        /// <returns>retrieved text from resource</returns>
        private string GetLocalizedResourceName(Type resourceSource, string text, string assemblyName = null, string resource = null)
        {
            // Null text is returned unchanged so callers can pass optional template fields.
            if (text == null)
            {
                return text;
            }

            string resourceText = null;
            // The named assembly and resource are tried only when both are given. Any exception
            // there is swallowed and the lookup moves on to the Tools resources.
            if (!string.IsNullOrWhiteSpace(assemblyName) && !string.IsNullOrWhiteSpace(resource))
            {
                try
                {
                    Assembly assembly = Assembly.Load(assemblyName);
                    ResourceManager resourceManager = new ResourceManager(resource, assembly);
                    resourceText = resourceManager.GetString(text);

                    if (!string.IsNullOrEmpty(resourceText))
                    {
                        return resourceText;
                    }
                }
                catch
                {
                    // something happened while retrieving resource from the specified resource and assembly.
                    // recover and attempt to retrieve from Tools resources.
                }
            }

            // The Tools resource manager is built once, from TextsIde's base name and the assembly
            // that defines TextsIde.
            if (this.toolsResourceMgr == null)
            {
                this.toolsResourceMgr = new ResourceManager(
                    TextsIde.ResourceManager.BaseName,
                    Assembly.GetAssembly(typeof(TextsIde)));
            }

            // When this lookup throws, the original text is returned and the helper fallback is
            // not tried.
            try
            {
                resourceText = this.toolsResourceMgr.GetString(text);
            }
            catch
            {
                return text;
            }

            // Only non-empty resource text counts as found; an empty string moves on to the next
            // source.
            if (!string.IsNullOrEmpty(resourceText))
            {
                return resourceText;
            }

            // Last fallback: the localization helper looks the text up for the given resource
            // source type.
            return ((LocalizationHelperCF)LocalizationHelper).LookupLocalizedResourceName(resourceSource, text);
        }

        /// <summary>Retrieves the Action information.</summary>
        /// <param name="actionName">action name</param>
        /// <returns>action information</returns>
        private IActionInfo FindActionInfo(string actionName)
        {
            // First exact, case-sensitive ActionName match in registration order, supported or
            // not; with no match the result is null.
            return this.ActionInfos.Find(a => a.ActionName == actionName);
        }

        private IActionInfo GetDefaultActionInfo(Type actionType)
        {
            // When several entries of a type are marked Default, the first one in list order wins.
            IActionInfo defaultActionInfo = this.ActionInfos.Find(a => a.ActionType == actionType && a.Default);
            return defaultActionInfo;
        }

        /// <summary>Register the actions of the designated type.</summary>
        /// <param name="actionType">type of action</param>
        private void RegisterActionType(Type actionType)
        {
            // Public methods only, inherited ones included, because GetMethods is called without
            // binding flags.
            MethodInfo[] targetInfo = actionType.GetMethods();
            for (int index = 0; index < targetInfo.Length; ++index)
            {
                MethodInfo info = targetInfo[index];
                // Methods the system generation service reports as a gap are not passed on to
                // RegisterActionTypeFromMemberInfo.
                if (!this.systemGenerationService.Value.IsSubjectConsideredGap(info))
                {
                    this.RegisterActionTypeFromMemberInfo(info);
                }
            }
        }

        private void UnregisterActionType(Type actionType)
        {
            // Removes every entry whose ActionType is exactly this type.
            ActionInfos.RemoveAll(a => a.ActionType == actionType);
        }

        private void AddNotifyPropertyChanged(object a, PropertyChangedEventArgs b)
        {
            // Forwards only the property name of the event arguments to FirePropertyChanged.
            this.FirePropertyChanged(b.PropertyName);
        }

        /// <summary>Find Action with the appropriate action features among the supported Action</summary>
        /// <param name="actionName">action name</param>
        /// <returns>supported action</returns>
        private IActionInfo GetAnySupportedActionInfo(string actionName)
        {
            try
            {
                // Searches the supported entries only. Any exception during the search, such as
                // one thrown by an IsSupported call, gives null instead of propagating.
                return GetAllSupportedActions().FirstOrDefault(a => a.ActionName == actionName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Verifies referenceType.
        /// actionMethodInfo</summary>
        /// <param name="actionMethodInfo">action method info</param>
        /// <returns>true if current refernece type is me</returns>
        private bool IsCurrentReferenceType(IActionMethodInfo actionMethodInfo)
        {
            // True only for ReferenceType.Me.
            return actionMethodInfo.ReferenceType == ReferenceType.Me;
        }

        /// <summary>Create a Action, only if a fit can be found in the known set.</summary>
        /// <param name="actionName">action name</param>
        /// <param name="suppressSupportCheck">supress support check</param>
        /// <returns>known action</returns>
        private IAction CreateAction(string actionName, bool suppressSupportCheck)
        {
            // Unknown and unsupported names give null here before any action object is built.
            var actionInfo = GetAnySupportedActionInfo(actionName);

            if (actionInfo == null)
            {
                return null;
            }

            // the none action is only created when the check is suppressed
            if (!suppressSupportCheck)
            {
                // NoAction entries are refused here; only AddNoneAction passes true and gets the
                // none action.
                if (actionInfo.ActionType == typeof(NoAction))
                {
                    return null;
                }
            }

            // The ObjectName setup below runs inside a SuppressActionChangedScope for the new
            // action, which is disposed when the setup ends.
            var action = CreateIActionFrom(actionInfo);
            using (new SuppressActionChangedScope(action))
            {
                // For an interface type the object name is a TypeContainingObject marker built
                // from the type name.
                if (IsInterface(actionInfo.ActionType))
                {
                    action.ActionMethodInfo.ObjectName = string.Format("TypeContainingObject:{0}", actionInfo.ActionType);
                }
                else if (IsCurrentReferenceType(action.ActionMethodInfo))
                {
                    // For a Me reference the object name comes from the first global reference
                    // object of the action type, and stays null when there is none.
                    action.ActionMethodInfo.ObjectName = GetObjectNameUsingTypeGlobalReferences(actionInfo.ActionType);
                }
                else
                {
                    // Every other action gets only the screen switch adjustment, and only while a
                    // designer other than the screen designer is active.
                    SetDefaultValueToActionMethodInfo(actionInfo, action);
                }
            }

            return action;
        }

        /// <summary>Initializes the ActionMethodInfo of a screen switch action created outside a screen designer.</summary>
        /// <param name="actionInfo">action info to execute</param>
        /// <param name="action">action to execute</param>
        private void SetDefaultValueToActionMethodInfo(IActionInfo actionInfo, IAction action)
        {
            // Applies only to the screen switch action: its method info is pointed at
            // IScreenManager through a TypeContainingObject marker, marked Combined, and given the
            // method name SetCursorShape.
            if (this.IsNonScreenDesignerActive())
            {
                if (actionInfo.ActionName.Equals(ActionMethodInfo.ScreenSwitchActionName))
                {
                    action.ActionMethodInfo.ObjectName = string.Format("TypeContainingObject:{0}", typeof(IScreenManager).FullName);
                    action.ActionMethodInfo.ReferenceType = ReferenceType.Combined;
                    action.ActionMethodInfo.Name = "SetCursorShape";
                }
            }
        }

        private bool IsNonScreenDesignerActive()
        {
            // With no active designer this returns false. Otherwise the root designer's exact type
            // is compared, so a subclass of ScreenRootDesigner also counts as a non-screen
            // designer.
            if (this.ActiveDesigner != null)
            {
                return this.ActiveDesigner.RootDesigner.GetType() != typeof(ScreenRootDesigner);
            }
            return false;
        }

        private void AddToolActionType(Type actionType)
        {
            // The type is recorded before registering, so InitDefaultActionTypes registers it
            // again after ClearActionTypes; adding the same type twice records it twice.
            this.ToolsActionTypes.Add(actionType);
            this.AddActionType(actionType);
        }

        private void AddDeviceActionType(Type actionType)
        {
            // Same as AddToolActionType, but the type is recorded in the device list, which the
            // reset replays after the none action.
            this.ActionTypeOfDevice.Add(actionType);
            this.AddActionType(actionType);
        }

        /// <summary>Register Actions included in Tools assembly.</summary>
        private void RegisterActionTypesOfTools()
        {
            // Replays the recorded tool types; the list itself is not changed here.
            var registerTypeList = this.ToolsActionTypes;
            foreach (Type type in registerTypeList)
            {
                this.AddActionType(type);
            }
        }

        /// <summary>Register the Action types.</summary>
        private void RegisterActionTypesFromReferencedAssemblies()
        {
            // Replays the types recorded through IActionService.AddActionType.
            var list = this.ActionTypeOfDevice;
            foreach (Type type in list)
            {
                this.AddActionType(type);
            }
        }

        /// <summary>Loads the Templates from the xml file that is corresponding to the specified type.
        /// The actual Assembly Qualified Name should be in format [TypeName]_Templates.xml.
        /// The xml file needs to be initially created by the Assembly developer.</summary>
        /// <param name="type">Type to look up the templates with.</param>
        /// <returns>Returns the Templates found in the corresponding file.</returns>
        private IActionTemplate[] LoadActionTemplatesForType(Type type)
        {
            // The file name is the type's full name plus _Templates.xml, for example
            // My.Ns.Button_Templates.xml inside the template directory.
            var actionTemplateFileName = $"{type.FullName}_Templates.xml";
            var actionTemplatePath = Path.Combine(this.ActionTemplateDirectory, actionTemplateFileName);
            // Without the file, the empty array at the end is returned.
            if (File.Exists(actionTemplatePath))
            {
                var templateSerializer = new XmlSerializer(typeof(ActionTemplatesStorage));
                try
                {
                    using (FileStream file = File.OpenRead(actionTemplatePath))
                    {
                        // Each template's Description and DisplayName are replaced by their
                        // localized text before the array is returned.
                        var loadedTemplates = (ActionTemplatesStorage)templateSerializer.Deserialize(file);

                        IActionTemplate[] templates = loadedTemplates.Templates;
                        foreach (IActionTemplate curTemplate in templates)
                        {
                            curTemplate.Description = this.GetLocalizedResourceName(type, curTemplate.Description);
                            curTemplate.DisplayName = this.GetLocalizedResourceName(type, curTemplate.DisplayName);

                            // An ImageUri that is not a well-formed absolute URI is taken as
                            // relative to the template directory. Example: icon.png becomes that
                            // directory combined with icon.png.
                            bool isValidImageUri = Uri.IsWellFormedUriString(curTemplate.ImageUri, UriKind.Absolute);

                            if (!isValidImageUri)
                            {
                                curTemplate.ImageUri = Path.Combine(this.ActionTemplateDirectory, curTemplate.ImageUri);
                            }
                        }

                        return loadedTemplates.Templates;
                    }
                }
                catch (InvalidOperationException exception)
                {
                    // XmlSerializer reports bad content as InvalidOperationException, and reading
                    // without permission throws UnauthorizedAccessException. Both are logged and
                    // give an empty array; other exceptions propagate to the caller.
                    log.Error($"Incorrect template file: {actionTemplatePath}", exception);
                }
                catch (UnauthorizedAccessException exception)
                {
                    log.Error($"Incorrect template file: {actionTemplatePath}", exception);
                }
            }
            // The empty array is also what GetActionTemplates caches for this type.
            return Enumerable.Empty<IActionTemplate>().ToArray();
        }

        /// <summary>Adds a single action into the action list.</summary>
        /// <param name="actionObject">Object to which the action will be added.</param>
        /// <param name="action">Action to add.</param>
        /// <param name="objActions">ActionList to populate.</param>
        private void MergeAction(object actionObject, IAction action, ActionList objActions)
        {
            // Actions without an event name are skipped, as are events for which the object gives
            // no display name.
            var eventName = action.ActionMethodInfo.EventName;
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            if (string.IsNullOrEmpty(ActionEventsHelper.GetEventDisplayName(actionObject, eventName)))
            {
                return;
            }

            // Only the first action already bound to the same event is merged with; nested multi
            // actions are flattened into an existing multi action.
            var existing = objActions.FirstOrDefault(a => a.ActionMethodInfo.EventName == eventName);
            if (existing != null)
            {
                if (existing is IMultiAction eMulti)
                {
                    if (action is IMultiAction aMulti)
                    {
                        foreach (var aNested in aMulti.Actions)
                            AddAction(actionObject, aNested, eMulti.Actions);
                    }
                    else
                    {
                        AddAction(actionObject, action, eMulti.Actions);
                    }
                }
                else
                {
                    // A single existing action is wrapped in a new multi action for that event.
                    // The wrapper is added at the end of the list before the old entry is removed.
                    // Example: [A(Click), B(Load)] plus C(Click) gives [B(Load), Multi(Click){A,
                    // C}].
                    IMultiAction newMulti = CreateMultiAction();
                    newMulti.Actions.Add(existing);
                    newMulti.ActionMethodInfo.EventName = eventName;
                    objActions.Add(newMulti);
                    AddAction(actionObject, action, newMulti.Actions);
                    objActions.Remove(existing);
                }
            }
            else
            {
                // With no action on that event yet, the action is appended as it is.
                AddAction(actionObject, action, objActions);
            }
        }

        /// <summary>Adds an action to a list.  Plumbing for MergeAction</summary>
        /// <param name="actionObject">object to which the action is added</param>
        /// <param name="action">action to be added</param>
        /// <param name="objActions">list to be added to</param>
        private void AddAction(object actionObject, IAction action, ActionList objActions)
        {
            // A CombinedProvider action is bound to the target object by setting its ObjectName to
            // the object's variable name before it is added.
            if (action.ActionMethodInfo.ReferenceType == ReferenceType.CombinedProvider)
            {
                action.ActionMethodInfo.ObjectName = ElementHelper.GetVariableName(actionObject);
            }
            objActions.Add(action);
        }

        #region "ServiceImpl"
        /// <summary>
        /// The explicit members below call the protected virtual members, so a subclass override
        /// also changes what IActionService callers get.
        /// </summary>
        IAction IActionService.NoneAction
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return NoneAction; }
        }

        IEnumerable<IActionInfo> IActionService.RecentActions
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return RecentActions; }
        }

        /// <summary>
        /// Exposes the live list, so interface callers can change the registry directly.
        /// </summary>
        List<IActionInfo> IActionService.ActionInfos => this.ActionInfos;

        event EventHandler IActionService.ActionChanged
        {
            [System.Diagnostics.DebuggerStepThrough]
            add { this.ActionChanged += value; }
            [System.Diagnostics.DebuggerStepThrough]
            remove { this.ActionChanged -= value; }
        }

        [System.Diagnostics.DebuggerStepThrough]
        IAction IActionService.GetDefaultAction(Type a)
        { return GetDefaultAction(a); }

        [System.Diagnostics.DebuggerStepThrough]
        List<IActionInfo> IActionService.GetActions(Type a)
        { return GetActions(a); }

        [System.Diagnostics.DebuggerStepThrough]
        IEnumerable<IActionInfo> IActionService.GetAllSupportedActions()
        { return GetAllSupportedActions(); }

        /// <summary>
        /// A deferred filter over the supported entries, keeping only those marked IsUserTriggered.
        /// </summary>
        IEnumerable<IActionInfo> IActionService.GetAllSupportedUserTriggeredActions()
        {
            return GetAllSupportedActions().Where(action => action.IsUserTriggered);
        }

        [System.Diagnostics.DebuggerStepThrough]
        IAction IActionService.CreateAction(string a)
        { return CreateAction(a); }

        [System.Diagnostics.DebuggerStepThrough]
        IAction IActionService.CreateAction(string a, string b)
        { return CreateAction(a, b); }

        /// <summary>
        /// The interface AddActionType records the type in the device list, unlike the protected
        /// AddActionType, which only registers it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.AddActionType(Type a)
        { this.AddDeviceActionType(a); }

        /// <summary>
        /// Records the type in the tool list and registers it, so it survives
        /// InitDefaultActionTypes.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.AddActionTypeFromTool(Type a)
        { this.AddToolActionType(a); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.RemoveActionType(Type a)
        { RemoveActionType(a); }

        [System.Diagnostics.DebuggerStepThrough]
        IActionInfo IActionService.GetActionInfo(string a)
        { return GetActionInfo(a); }

        [System.Diagnostics.DebuggerStepThrough]
        IActionEditor IActionService.CreateActionEditor(string a)
        { return CreateActionEditor(a); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.ClearActionTypes()
        { ClearActionTypes(); }

        [System.Diagnostics.DebuggerStepThrough]
        string IActionService.GetActionsDescription(object a)
        { return GetActionDescription(a); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.FireActionChanged(object a)
        { FireActionChanged(a); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.FirePropertyChanged(string a)
        { FirePropertyChanged(a); }

        [System.Diagnostics.DebuggerStepThrough]
        ActionList IActionService.GetActionList(object a)
        { return GetActionList(a); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.SetActionList(object a, ActionList b)
        { SetActionList(a, b); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.AddNoneAction()
        { AddNoneAction(); }

        [System.Diagnostics.DebuggerStepThrough]
        IMultiAction IActionService.CreateMultiAction()
        { return CreateMultiAction(); }

        [System.Diagnostics.DebuggerStepThrough]
        IConditionAction IActionService.CreateConditionAction()
        { return CreateConditionAction(); }

        /// <summary>
        /// InitDefaultActionTypes runs RegisterInitialActions, which sets the none action and
        /// rebuilds the registry.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.InitDefaultActionTypes()
        { this.RegisterInitialActions(); }

        [System.Diagnostics.DebuggerStepThrough]
        IList<IAction> IActionService.GetFullActionList(object a)
        { return GetFullActionList(a); }

        [System.Diagnostics.DebuggerStepThrough]
        bool IActionService.UpdateObjectNameInActions(object a, string b, string c, bool d)
        { return UpdateObjectNameInActions(a, b, c, d); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.AddRecentAction(IActionInfo action)
        { AddRecentAction(action); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.LoadRecentActions()
        { LoadRecentActions(); }

        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.SaveRecentActions()
        { SaveRecentActions(); }

        [System.Diagnostics.DebuggerStepThrough]
        IEnumerable<IActionTemplate> IActionService.GetActionTemplates(object a)
        { return GetActionTemplates(a); }

        [System.Diagnostics.DebuggerStepThrough]
        bool IActionService.ApplyActionTemplate(object a, IActionTemplate b, ActionList c)
        { return ApplyActionTemplate(a, b, c); }

        /// <summary>
        /// Direct callers can pass a multi action here; its nested actions are appended when the
        /// event already has a multi action, and it is otherwise added whole.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        void IActionService.MergeAction(object a, IAction action, ActionList b)
        { MergeAction(a, action, b); }
        #endregion "ServiceImpl"
    }
}
