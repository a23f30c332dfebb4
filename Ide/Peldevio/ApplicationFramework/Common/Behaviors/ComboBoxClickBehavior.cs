using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Extensions.System;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    /// <summary>
    /// This behavior registers a mouse down event on a TextBlock and opens the associated
    /// ComboBox's dropdown event accordingly.  The reason for this functionality is
    /// because the ComboBox's default behavior requires the layout be listed first for any
    /// mouse events (the first click) to be passed to the ComboBox base.  So this allows
    /// us to block that layout element so the ComboBox receives the mouse events accordingly
    /// as expected, allowing us to overlay any control we want on top of the ComboBox.
    /// </summary>
    public class ComboBoxClickBehavior : LocalizedBehaviorBase<TextBlock>
    {
        #region Fields

        private System.Action _onLoadOnceAction;

        #endregion

        #region Methods
        #region Behavior Methods

        /// <summary>
        /// The click handler is hooked on Loaded rather than here, so each load gets its own
        /// one-time unsubscribe action.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;

        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            RemoveEvent();
        }

        #endregion


        #region AssociatedObject Methods

        private void AssociatedObject_Loaded(object o, RoutedEventArgs args)
        {
            // Wrapped with Once so the unsubscribe runs at most one time per load, whether
            // Unloaded or OnDetaching triggers it first.
            _onLoadOnceAction = new System.Action(UnsubscribeMouseLeftClick).Once(false);
            AssociatedObject.MouseLeftButtonDown += OnMouseLeftClick;
        }

        private void AssociatedObject_Unloaded(object o, RoutedEventArgs args)
        {
            RemoveEvent();
        }

        #endregion


        #region Event Methods

        private void UnsubscribeMouseLeftClick()
        {
            AssociatedObject.MouseLeftButtonDown -= OnMouseLeftClick;
        }

        private void RemoveEvent()
        {
            // Null until the first Loaded, when no click handler was added yet.
            if (_onLoadOnceAction == null)
            {
                return;
            }
            _onLoadOnceAction();
        }

        private void OpenDropdown()
        {
            var parent = AssociatedObject;

            // Does nothing for a focusable TextBlock, letting it handle its own input.
            if (parent.Focusable)
            {
                return;
            }

            if (parent.TemplatedParent == null)
            {
                return;
            }

            // Walks two templated parents up: the TextBlock sits in a template whose owner is
            // itself templated by the ComboBox.
            var templatedParent = parent.TemplatedParent as FrameworkElement;
            if (templatedParent == null || templatedParent.TemplatedParent == null)
            {
                return;
            }
            var comboBox = templatedParent.TemplatedParent as ComboBox;

            if (comboBox == null)
            {
                return;
            }

            // Toggles, so a second click on the label closes an open dropdown.
            comboBox.IsDropDownOpen = !comboBox.IsDropDownOpen;
        }

        private void OnMouseLeftClick(object o, MouseButtonEventArgs mouseButtonEventArgs)
        {
            OpenDropdown();
        }
        #endregion

        #endregion
    }
}
