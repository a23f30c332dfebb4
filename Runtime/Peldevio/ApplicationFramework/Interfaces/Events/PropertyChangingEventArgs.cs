/*
 * Event data raised before a property changes, naming the property along with its old and new
 * values. Cancel starts false and CancellationReason starts at its enum default, and handlers may
 * set both.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class PropertyChangingEventArgs : EventArgs
    {
        public PropertyChangingEventArgs(string propertyName, object oldValue, object newValue)
        {
            PropertyName = propertyName;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string PropertyName { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }

        public bool Cancel { get;  set; }

        /// <summary>
        /// Why the change was refused, where <see cref="Cancel"/> is set.
        /// </summary>
        public CancellationReason CancellationReason { get; set; }
    }
}
