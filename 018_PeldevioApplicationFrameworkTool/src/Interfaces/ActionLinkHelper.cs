using System.Windows;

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
    }
}
