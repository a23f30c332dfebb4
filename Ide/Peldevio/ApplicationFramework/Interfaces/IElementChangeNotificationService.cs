using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Keeps a service in step with the visual tree of the active designer view; every add,
    /// removal, property change and reparenting must be reported so its state does not drift.
    /// </summary>
    public interface IElementChangeNotificationService
    {
        /// <summary>
        /// This method tells the service that an element has been added to the visual tree in the currently active designer view.
        /// </summary>
        /// <param name="element">The element that is added to the tree</param>
        void NotifyElementAdded(UIElement element);

        /// <summary>
        /// This method tells the service that an element has been removed from the visual tree in the currently active designer view.
        /// </summary>
        /// <param name="element">The element that is being removed from the tree</param>
        void NotifyElementRemoved(UIElement element);

        /// <summary>
        /// This method tells the service that a property value of an element in the visual tree has changed in the currently active designer view.
        /// </summary>
        /// <param name="element">The element that has changed</param>
        /// <param name="propertyName">The name of the changed property</param>
        void NotifyElementChanged(UIElement element, string propertyName);

        /// <summary>
        /// This method tells the service that an element in the visual tree has a new parent in the currently active designer view.
        /// </summary>
        /// <param name="element">The element that got a new parent</param>
        void NotifyParentChanged(UIElement element);
    }
}
