/*
 * Makes a single-line TextBox select all its text when it gains keyboard focus or is
 * double-clicked. Focus and click handlers are attached on each Loaded. They are removed through a
 * stored action that runs on Unloaded and again on detach. Boxes with AcceptsReturn set keep their
 * normal caret behavior. A test interface exposes attach and the load/unload steps so tests can
 * drive them without a visual tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Extensions.System;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class SelectTextOnFocusBehavior : LocalizedBehaviorBase<TextBox>, ISelectTextOnFocusBehaviorTestApi
    {
        #region Fields

        /// <summary>
        /// Built anew on each Loaded; it stays null until the first Loaded, so unloading or
        /// detaching before that removes nothing.
        /// </summary>
        private Action _actionToPerformOnce;
        #endregion

        #region Overridden behavior methods

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += this.OnAssociatedObjectLoaded;
            AssociatedObject.Unloaded += this.OnAssociatedObjectUnloaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Loaded -= this.OnAssociatedObjectLoaded;
            AssociatedObject.Unloaded -= this.OnAssociatedObjectUnloaded;

            // Detaching while still loaded would otherwise leave the focus and mouse handlers
            // subscribed on the TextBox.
            ExecuteOnceAction();
        }
        #endregion

        #region Receptors

        private void OnAssociatedObjectLoaded(object sender, RoutedEventArgs args)
        {
            // The action removes exactly the three handlers subscribed below; it is wrapped with
            // Once(false) before being stored.
            this._actionToPerformOnce = new Action(() =>
                {
                    AssociatedObject.GotKeyboardFocus -= this.OnGotKeyboardFocus;
                    AssociatedObject.MouseDoubleClick -= this.OnMouseDoubleClick;
                    AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
                })
                .Once(false);

            // Subscribing again on a later Loaded is paired with a new removal action, because the
            // previous one ran on Unloaded.
            AssociatedObject.GotKeyboardFocus += this.OnGotKeyboardFocus;
            AssociatedObject.MouseDoubleClick += this.OnMouseDoubleClick;
            AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
        }

        private void OnAssociatedObjectUnloaded(object sender, RoutedEventArgs args)
        {
            ExecuteOnceAction();
        }

        private void ExecuteOnceAction()
        {
            _actionToPerformOnce?.Invoke();
        }

        private bool IsAcceptsReturn => AssociatedObject.AcceptsReturn;


        private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs args)
        {
            // Multiline boxes keep normal focus and double-click selection instead of selecting
            // everything.
            if (IsAcceptsReturn)
            {
                return;
            }

            AssociatedObject.SelectAll();
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            if (IsAcceptsReturn)
            {
                return;
            }

            AssociatedObject.SelectAll();
        }

        /// <summary>
        /// A click on an unfocused box focuses it and marks the press handled. The TextBox then
        /// does not process the press and move the caret, which would replace the select-all done
        /// in OnGotKeyboardFocus. Once focused, clicks pass through unchanged.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs args)
        {
            var isTextBoxFocused = AssociatedObject.IsKeyboardFocusWithin;
            if (!isTextBoxFocused)
            {
                AssociatedObject.Focus();

                args.Handled = true;
            }
        }
        #endregion

        #region ISelectTextOnFocusBehaviorTestApi

        void ISelectTextOnFocusBehaviorTestApi.Attach(DependencyObject dependencyObject)
        {
            Attach(dependencyObject);
        }

        void ISelectTextOnFocusBehaviorTestApi.OnAssociatedObjectLoaded()
        {
            // Null sender and args are passed; the load and unload handlers read neither.
            OnAssociatedObjectLoaded(null, null);
        }

        void ISelectTextOnFocusBehaviorTestApi.OnAssociatedObjectUnloaded()
        {
            OnAssociatedObjectUnloaded(null, null);
        }
        #endregion
    }

    /// <summary>
    /// Test-only surface letting tests attach the behavior and trigger the load and unload steps
    /// directly.
    /// </summary>
    internal interface ISelectTextOnFocusBehaviorTestApi
    {
        void Attach(DependencyObject dependencyObject);

        void OnAssociatedObjectLoaded();

        void OnAssociatedObjectUnloaded();
    }
}
