using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This class is used with the <see cref="IComponentCreationListener"/> event.
    /// </summary>
    public class ComponentCreatedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ComponentCreatedEventArgs class.
        /// </summary>
        /// <param name="component">The component that is being created.</param>
        public ComponentCreatedEventArgs(IComponent component)
        {
            // The component is stored as given; null is not checked.
            Component = component;
        }

        /// <summary>
        /// Gets the component that is being created.
        /// </summary>
        public IComponent Component { get; private set; }
    }
}
