using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// A class for defining property change arguments
    /// that can tracks previous values as well as the property name.
    /// </summary>
    public class ExtendedPropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="propertyName">The property name</param>
        /// <param name="oldValue">The old value of the property</param>
        /// <param name="newValue">The new value of the property</param>
        public ExtendedPropertyChangedEventArgs(string propertyName, object oldValue, object newValue)
        {
            // No validation here: a null or empty property name and null old or new values are
            // stored as given, so handlers must allow for them.
            PropertyName = propertyName;
            // Old and new values are kept as object references, so value types arrive boxed and
            // reference types are not copied.
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>
        /// Name of the property that is changing
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// The old value of the property.
        /// </summary>
        public object OldValue { get; private set; }

        /// <summary>
        /// The new value of the property.
        /// </summary>
        public object NewValue { get; private set; }
    }
}
