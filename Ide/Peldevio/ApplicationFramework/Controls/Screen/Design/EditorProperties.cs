namespace Peldevio.ApplicationFramework.Controls.Screen.Design
{
    #region Using directives

    using System.ComponentModel;
    using System.Windows;

    #endregion

    /// <summary>
    /// Editor properties.
    /// </summary>
    /// <seealso cref="System.Windows.DependencyObject" />
    public static class EditorProperties
    {
        /// <summary>
        /// The dependency property; IsLocked
        /// </summary>
        public static readonly DependencyProperty IsLockedProperty =
            DependencyProperty.RegisterAttached(
                nameof(Peldevio.ApplicationFramework.Interfaces.IObject.IsLocked),
                typeof(bool),
                typeof(EditorProperties),
                new UIPropertyMetadata(false));

        /// <summary>
        /// The IsHidden changed event
        /// </summary>
        public static readonly RoutedEvent IsHiddenChangedEvent =
            EventManager.RegisterRoutedEvent(
                nameof(Peldevio.ApplicationFramework.Interfaces.IObject.IsHidden),
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(EditorProperties));

        /// <summary>
        /// The dependency property; IsHidden
        /// </summary>
        public static readonly DependencyProperty IsHiddenProperty =
            DependencyProperty.RegisterAttached(
                nameof(Peldevio.ApplicationFramework.Interfaces.IObject.IsHidden),
                typeof(bool),
                typeof(EditorProperties),
                new UIPropertyMetadata(false, OnIsHiddenChangedCallback));

        /// <summary>
        /// Gets a value indicating whether this instance is locked.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        ///   <c>true</c> if this instance is locked; otherwise, <c>false</c>.
        /// </returns>
        [DefaultValue(false)]
        [Browsable(false)]
        public static bool GetIsLocked(UIElement element)
        {
            // Unset elements read the metadata default false; the cast is valid because the
            // property is registered as bool.
            return (bool)element.GetValue(IsLockedProperty);
        }

        /// <summary>
        /// Sets if the control should be locked.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">if set to <c>true</c> the control is locked.</param>
        public static void SetIsLocked(UIElement element, bool value)
        {
            // Attached to any UIElement, not only widgets; the lock flag has no change callback,
            // so nothing is raised when it changes.
            element.SetValue(IsLockedProperty, value);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is hidden.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        ///   <c>true</c> if this instance is hidden; otherwise, <c>false</c>.
        /// </returns>
        [DefaultValue(false)]
        [Browsable(false)]
        public static bool GetIsHidden(UIElement element)
        {
            return (bool)element.GetValue(IsHiddenProperty);
        }

        /// <summary>
        /// Sets whether the control should be hidden.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="value">if set to <c>true</c> the control is hidden.</param>
        public static void SetIsHidden(UIElement element, bool value)
        {
            // Setting the same value again does not run the change callback, so no IsHiddenChanged
            // event follows.
            element.SetValue(IsHiddenProperty, value);
        }

        /// <summary>
        /// Callback on dependency property changed
        /// </summary>
        /// <param name="element">the element the property is set to</param>
        /// <param name="value">new value and old value</param>
        private static void OnIsHiddenChangedCallback(DependencyObject element, DependencyPropertyChangedEventArgs value)
        {
            // Only UIElement can raise routed events, so the attached property set on any other
            // DependencyObject changes value silently without notifying anyone.
            if (!(element is UIElement uiElement))
            {
                return;
            }

            // Fires on every effective value change, including a clear that returns to the default
            // false, but not when a set repeats the current value.
            uiElement.RaiseIsHiddenChangedEvent();
        }

        /// <summary>
        /// Raises the <see cref="IsHiddenChangedEvent"/> event.
        /// </summary>
        /// <param name="element">The element.</param>
        private static void RaiseIsHiddenChangedEvent(this UIElement element)
        {
            // The element is both raiser and source; the event bubbles up from it, so an ancestor
            // such as the editor surface can react to a child's hide state.
            element.RaiseEvent(new RoutedEventArgs(IsHiddenChangedEvent, element));
        }
    }
}
