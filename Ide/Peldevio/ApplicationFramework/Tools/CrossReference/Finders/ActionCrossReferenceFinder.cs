/*
 * Finds references made through the actions attached to a designer object, and either stores them
 * as action cross reference items or passes them to a callback. The public FindReferences picks
 * where the actions come from. An IActionContainer supplies several action lists, each with its
 * own property path; any other target uses the single list the action service returns. Each list
 * goes to the per-action overload, which unrolls multi actions recursively and filters each action
 * by its registered type against T and by its ReferenceType. Surviving actions are then either
 * reported through the callback or built into items by CreateActionCrossReferenceItem and added to
 * the storage container.
 */
using System;
using Core.Api.Actions.Interfaces;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    /// <summary>
    /// Represents the finder that finds references to data items via actions.
    /// </summary>
    public class ActionCrossReferenceFinder<T> : CrossReferenceFinder
    {        
        /// <summary>
        /// Resolved only on the first read of Value during a search, so the action service does not
        /// have to exist when the finder is constructed.
        /// </summary>
        protected readonly ILazy<IActionService> m_ActionService;        

        /// <summary>
        /// Takes the action service lazily from the global service container; the other constructor
        /// accepts any lazy source.
        /// </summary>
        public ActionCrossReferenceFinder(string categoryName) : this(categoryName, ServiceContainerCF.GetServiceLazy<IActionService>())
        {
        }

        public ActionCrossReferenceFinder(string categoryName, ILazy<IActionService> actionService) : base(categoryName)
        {
            m_ActionService = actionService;
        }

        /// <summary>
        /// See inherited member.
        /// </summary>
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            IActionContainer container = target as IActionContainer;

            // Container targets are handled one supplier at a time, so each list keeps its own
            // property path; other targets fall back to the action service lookup.
            if (container != null)
            {
                foreach (IActionSupplierInfo actionsInfo in container.GetActions())
                {
                    FindReferences(storageContainer, actionsInfo.Actions, target, actionToPerform, actionsInfo.PropertyPath);
                }
            }
            else
            {
                ActionList actionList = m_ActionService.Value.GetActionList(target);

                if (actionList == null)
                {
                    return;
                }

                FindReferences(storageContainer, actionList, target, actionToPerform);
            }
        }

        /// <summary>
        /// Walks a list in order and passes the same property path to every action in it.
        /// </summary>
        protected void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, ActionList actions, object target, Action<TTarget, string, TSource> actionToPerform, string propertyPath = null)
        {
            foreach (IAction action in actions)
            {
                FindReferences(storageContainer, action, target, actionToPerform, propertyPath);
            }
        }

        protected virtual void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, IAction action, object target, Action<TTarget, string, TSource> actionToPerform, string propertyPath = null)
        {
            // Nested actions are walked recursively, and propertyPath is passed on, so inner
            // actions keep the container's path.
            if (action is IMultiAction multiAction)
            {
                FindReferences(storageContainer, multiAction.Actions, target, actionToPerform, propertyPath);
                return;
            }

            // Looked up before the filters and may be null; in that case the type test below fails
            // unless T is a data item type.
            IActionInfo actionInfo = m_ActionService.Value.GetActionInfo(action.Name);

            var actionMethodInfo = action.ActionMethodInfo;
            // An action without method info has nothing to reference.
            if (actionMethodInfo == null)
            {
                return;
            }

            // Continues when the action's registered type can be assigned to T, or when T itself
            // is a data item type, so data item finders inspect the parameters of every action.
            if (!typeof (T).IsAssignableFrom(actionInfo?.ActionType) && !typeof(IDataItemBase).IsAssignableFrom(typeof(T)))
            {
                return;
            }

            // Together with the next two checks, this means only reference types other than
            // DataItem, DataItemType, DataConnectionType and the default value reach the recording
            // step.
            if (actionMethodInfo.ReferenceType == ReferenceType.DataItem || actionMethodInfo.ReferenceType == default(ReferenceType))
            {
                return;
            }

            if (actionMethodInfo.ReferenceType == ReferenceType.DataItemType)
            {
                return;
            }

            if (actionMethodInfo.ReferenceType == ReferenceType.DataConnectionType)
            {
                return;
            }

            // With a callback the finder only reports and adds nothing to the storage container;
            // the casts throw if the target is not a TTarget or the action is not a TSource.
            if (actionToPerform != null)
            {
                var actionPropertyName = ActionLinkHelper.GetActionPropertyName(target);
                // For example, with no property path, property name "Actions", event "Click" and
                // action "Open", the string is "(Actions.Click.Open)".
                var actionBindedPropertyToActionLinkBindedPropertyName = propertyPath != null ? string.Format("{0}.({1}.{2})", propertyPath, actionPropertyName, action.ActionMethodInfo.EventName, action.Name) : string.Format("({0}.{1}.{2})", actionPropertyName, action.ActionMethodInfo.EventName, action.Name);
                actionToPerform((TTarget)target, actionBindedPropertyToActionLinkBindedPropertyName, (TSource)action);                
            }
            else
            {
                // Adds one item for the action itself, with its source named by the virtual
                // GetFullName; a null name or object path becomes an empty string.
                if (typeof(T).IsAssignableFrom(actionInfo.ActionType))
                {
                    var fullName = this.GetFullName(actionMethodInfo) ?? string.Empty;
                    Core.Api.CrossReference.ICrossReferenceItem actionCrossReferenceItem = CreateActionCrossReferenceItem(target, fullName, action.Name, actionMethodInfo.EventName, actionMethodInfo.ObjectPath ?? string.Empty, propertyPath);
                    storageContainer.AddReference(actionCrossReferenceItem);
                }

                // For data item finders, each parameter bound to a tag name adds its own item, and
                // tag names beginning with "Tag" are skipped.
                if (typeof(IDataItemBase).IsAssignableFrom(typeof(T)))
                {
                    foreach (IActionParameterInfo actionParameterInfo in actionMethodInfo.ActionParameterInfo)
                    {
                        if (string.IsNullOrWhiteSpace(actionParameterInfo.TagName) == false)
                        {
                            if (actionParameterInfo.TagName.StartsWith(nameof(CrossReferenceTypes.Tag)) == false)
                            {
                                string actionLinkParameterName = string.Format("{0}.{1}", CrossReferenceTypes.ActionLinkParameter, actionParameterInfo.TagName);
                                var actionCrossReferenceItem = CreateActionCrossReferenceItem(target, actionLinkParameterName, action.Name, actionMethodInfo.EventName, actionMethodInfo.ObjectPath ?? string.Empty, propertyPath);
                                storageContainer.AddReference(actionCrossReferenceItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins the parent and object names with a dot when a parent exists, so "Screen1" and
        /// "Button1" give "Screen1.Button1"; otherwise it returns the object name alone.
        /// </summary>
        protected virtual string GetFullName(IActionMethodInfo actionMethodInfo)
        {
            if (string.IsNullOrEmpty(actionMethodInfo.ObjectParentName))
            {
                return actionMethodInfo.ObjectName;
            }

            return actionMethodInfo.ObjectParentName + "." + actionMethodInfo.ObjectName;
        }

        /// <summary>
        /// Builds the stored item from the target's full name and action property name, plus the
        /// given source, event, action and parameter text.
        /// </summary>
        protected Interfaces.IActionCrossReferenceItem CreateActionCrossReferenceItem(object target, string sourceFullName, string actionName, string eventName, string actionParam, string propertyPath)
        {
            var targetFullName = ElementHelper.GetFullName(target);
            var actionPropertyName = ActionLinkHelper.GetActionPropertyName(target);

            // A property path wraps the action property name, so "Items[0]" and "Actions" give
            // "Items[0].(Actions)".
            if (propertyPath != null)
            {
                actionPropertyName = string.Format("{0}.({1})", propertyPath, actionPropertyName);
            }            

            var crossReferenceItem = new ActionCrossReferenceItem(targetFullName, actionPropertyName, sourceFullName, eventName, actionName, actionParam);

            return crossReferenceItem;
        }
    }
}
