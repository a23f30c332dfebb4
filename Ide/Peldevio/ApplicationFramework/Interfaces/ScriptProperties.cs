using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides a set of static properties. These properties are used by the framework.
    /// </summary>
    public static class ScriptProperties
    {
        #region DependencyProperties

        [Category("Scripts")]
        [Description("The script events connected to this element.")]
        public static ScriptEventList GetScriptEvents(FrameworkElement element)
        {
            return element.GetValue(ScriptEventsProperty) as ScriptEventList;
        }

        public static void SetScriptEvents(FrameworkElement element, ScriptEventList value)
        {
            //handle special case for a null value and clean-up the implicit boxing of a null Dependency Property value
            ScriptEventList oldValue = GetScriptEvents(element);
            // When both lists exist, the value is only written if the event sets differ, compared
            // by method and event name, so reassigning an equivalent list leaves the stored one
            // unchanged.
            if (oldValue != null && value != null)
            {
                EventHandlerInfoComparer ehComparer = new EventHandlerInfoComparer();
                //check if any events are added or removed
                if (value.Any(evHandlerInfo => !oldValue.Contains(evHandlerInfo, ehComparer))
                    || oldValue.Any(evHandlerInfo => !value.Contains(evHandlerInfo, ehComparer)))
                {
                    element.SetValue(ScriptEventsProperty, value);
                }
            }
            else if (oldValue != value)
                element.SetValue(ScriptEventsProperty, value);
        }

        /// <summary>
        /// Clears the Script DependencyProperty
        /// </summary>
        public static void ClearScriptEvents(FrameworkElement element)
        {
            element.ClearValue(ScriptEventsProperty);
        }

        public static readonly DependencyProperty ScriptEventsProperty = DependencyProperty.RegisterAttached("ScriptEvents", typeof(ScriptEventList), typeof(ScriptProperties), new PropertyMetadata(null));
        #endregion
    }
    /// <summary>
    /// Two handler infos are equal when both method name and event name match.
    /// </summary>
    public class EventHandlerInfoComparer : System.Collections.Generic.IEqualityComparer<IEventHandlerInfo>
    {
        public bool Equals(IEventHandlerInfo ehi1, IEventHandlerInfo ehi2)
        {
            return (ehi1.MethodName == ehi2.MethodName) && (ehi1.EventName == ehi2.EventName);
        }
        public int GetHashCode(IEventHandlerInfo ehi)
        {
            // Throws if either name is null. The XOR gives the same hash for pairs with swapped
            // names, which only causes collisions.
            return ehi.MethodName.GetHashCode() ^ ehi.EventName.GetHashCode();
        }
    }
}
