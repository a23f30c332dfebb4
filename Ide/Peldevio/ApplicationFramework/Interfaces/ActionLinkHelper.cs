using System.Collections;
using System.Linq;
using System.Windows;
using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Reaches the action list an object carries (the attached property ActionProperties.Actions).
    /// </summary>
    public class ActionLinkHelper
    {
        /// <summary>
        /// The object's action list; null when it has none or cannot carry one.
        /// </summary>
        public static ActionList GetActionList(object obj)
        {
            return obj is DependencyObject dependencyObject ? ActionProperties.GetActions(dependencyObject) : null;
        }

        /// <summary>
        /// Gives the object the action list; objects that cannot carry one are left alone.
        /// </summary>
        public static void SetActionList(object obj, ActionList actionList)
        {
            if (obj is DependencyObject dependencyObject)
            {
                ActionProperties.SetActions(dependencyObject, actionList);
            }
        }

        /// <summary>
        /// The name of the property that holds the target's actions, as binding paths name it.
        /// </summary>
        public static string GetActionPropertyName(object target)
        {
            return ActionProperties.ActionsProperty.Name;
        }

        /// <summary>
        /// The action the object runs on the event; null when it has none.
        /// </summary>
        public IAction GetActionProperty(object target, string eventName)
        {
            ActionList actionList = GetActionList(target);
            return actionList?.FirstOrDefault(a => a.ActionMethodInfo != null && a.ActionMethodInfo.EventName == eventName);
        }

        /// <summary>
        /// Makes the action the one each object runs on the event; null removes the event's action.
        /// </summary>
        public void SetActionProperty(ICollection targets, string eventName, IAction action)
        {
            foreach (object target in targets)
            {
                SetActionProperty(target, eventName, action);
            }
        }

        /// <summary>
        /// Makes the action the one the object runs on the event, in the place of the one it had;
        /// null removes the event's action.
        /// </summary>
        public void SetActionProperty(object target, string eventName, IAction action)
        {
            ActionList actionList = GetActionList(target);
            IAction existing = GetActionProperty(target, eventName);
            int index = existing != null ? actionList.IndexOf(existing) : -1;
            if (existing != null)
            {
                actionList.Remove(existing);
            }
            if (action == null)
            {
                return;
            }
            action.ActionMethodInfo.EventName = eventName;
            if (actionList == null)
            {
                actionList = new ActionList();
                SetActionList(target, actionList);
            }
            if (index >= 0)
            {
                actionList.Insert(index, action);
            }
            else
            {
                actionList.Add(action);
            }
        }
    }
}
