using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// This event will be fired whenever a binding expression was added on a non visual element.
    /// A non visual element is a class, item, tag, template parameter, etc.
    /// The framework reacts upon this event and creates a BindingNonVisualActionReference to allow
    /// to bind actions on non visual elements.
    /// </summary>
    public class BindingAddedOnNonVisualEvent
    {
    }

    /// <summary>
    /// This event will be fired whenever a binding expression was removed on a non visual element.
    /// A non visual element is a class, item, tag, template parameter, etc.
    /// </summary>
    public class BindingRemovedOnNonVisualEvent
    {
    }

    /// <summary>
    /// This event will be fired whenever a binding expression is added to a dependency property.
    /// The framework reacts upon this event and creates a BindEvent to allow to bind actions on
    /// objects that are not supporting dependency properties, such as a tag.
    /// </summary>
    public class BindingAddedEvent
    {

    }

    /// <summary>
    /// Event args for binding events.
    /// </summary>
    public class BindingEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the object that hosts the target property.
        /// </summary>
        public DependencyObject TargetObject { get; private set; }
        /// <summary>
        /// Gets the target property dependency property.
        /// </summary>
        public DependencyProperty TargetProperty { get; private set; }

        /// <summary>
        /// Initializes a new instance of the BindingEventArgs class.
        /// </summary>
        public BindingEventArgs(DependencyObject targetObject, DependencyProperty targetProperty)
            : base()
        {
            // The target object and property are stored as given, with no null checks.
            TargetObject = targetObject;
            TargetProperty = targetProperty;
        }
    }

    /// <summary>
    /// This event will be fired whenever a binding expression was removed from a dependency property.
    /// </summary>
    public class BindingRemovedEvent
    {

    }
}
