using System.Collections.Generic;
using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides a managed interface to manage actions.
    /// </summary>
    public interface IActionService : System.ComponentModel.INotifyPropertyChanged
    {
        IEnumerable<IActionInfo> GetAllSupportedActions();
        IEnumerable<IActionInfo> GetAllSupportedUserTriggeredActions();
        List<IActionInfo> GetActions(System.Type actionType);
        /// <summary>
        /// Every known action info; GetAllSupportedActions returns only the supported ones.
        /// </summary>
        List<IActionInfo> ActionInfos { get; }
        IAction GetDefaultAction(System.Type actionType);
        IAction CreateAction(string actionName);
        /// <summary>
        /// Creates the action bound to the given event name.
        /// </summary>
        IAction CreateAction(string actionName, string eventName);
        void AddActionType(System.Type actionType);
        /// <summary>
        /// Registers an action type supplied by a tool rather than by the framework defaults.
        /// </summary>
        void AddActionTypeFromTool(System.Type actionType);
        void AddNoneAction();
        void RemoveActionType(System.Type actionType);
        void ClearActionTypes();
        void InitDefaultActionTypes();
        IActionInfo GetActionInfo(string actionName);
        ActionList GetActionList(object obj);
        void SetActionList(object obj, ActionList actionList);
        IList<IAction> GetFullActionList(object frameworkElement);
        IActionEditor CreateActionEditor(string actionName);
        string GetActionsDescription(object actionObject);
        event System.EventHandler ActionChanged;
        /// <summary>
        /// Raises ActionChanged for the given object.
        /// </summary>
        void FireActionChanged(object actionObject);
        void FirePropertyChanged(string propertyName);
        IAction NoneAction { get; }
        IMultiAction CreateMultiAction();
        IConditionAction CreateConditionAction();
        /// <summary>
        /// The last flag marks an update caused by renaming the object; it returns whether anything
        /// was changed.
        /// </summary>
        bool UpdateObjectNameInActions(object actionObject, string oldName, string newName, bool updateCausedByRenaming = false);
        bool UpdateParamNameInActions(object actionObject, string oldName, string newName);
        void AddRecentAction(IActionInfo action);
        IEnumerable<IActionInfo> RecentActions { get; }
        void LoadRecentActions();
        void SaveRecentActions();
        IEnumerable<IActionTemplate> GetActionTemplates(object actionObject);

        /// <summary>
        /// Apply each action on the object and modify property reference paths when required
        /// appropriate action property references will be updated.
        /// </summary>
        /// <param name="actionObject"></param>
        /// <param name="actionTemplate"></param>
        /// <param name="actions"></param>
        /// <returns></returns>
        bool ApplyActionTemplate(object actionObject, IActionTemplate actionTemplate, ActionList actions = null);

        /// <summary>
        /// Merges the action when merge is supported otherwise add the action if not exists
        /// otherwise creates a multi action and add the action
        /// </summary>
        void MergeAction(object actionObject, IAction action, ActionList existingActions);
        /// <summary>
        /// Rewrites action parameter values equal to oldName with newName (ActionService's own member, called by the language rebinder).
        /// </summary>
        bool UpdateParamValueInActions(object actionObject, string oldName, string newName);
    }
    
}
