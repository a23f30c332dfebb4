/*
 * Keeps a LocalViewModel's IsInContext flag in step with whether the associated element is
 * visible. Setting ViewModel clears the flag on the previous view model, and a non-null new value
 * takes the element's current visibility. IsVisibleChanged keeps it updated after that. On a
 * Window, activation calls MarkContextAsActive. The static helpers find or add the single instance
 * in an element's Interaction behaviors.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Interactivity;
using Peldevio.ApplicationFramework.Common.ViewModels;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class LocalViewModelBehavior : LocalizedBehaviorBase<FrameworkElement>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(object), typeof(LocalViewModelBehavior),
                                                                                                   new UIPropertyMetadata(null, ViewModelPropertyChanged));

        #region Static methods

        /// <summary>
        /// Returns the first existing instance or adds a new one, so repeated calls never add a
        /// duplicate.
        /// </summary>
        public static LocalViewModelBehavior EnsureBehaviorExists(DependencyObject containingElement)
        {
            var behaviors = Interaction.GetBehaviors(containingElement);
            var behavior = behaviors.OfType<LocalViewModelBehavior>().FirstOrDefault();

            if (behavior == null)
            {
                behavior = new LocalViewModelBehavior();
                behaviors.Add(behavior);
            }

            return behavior;
        }

        public static bool BehaviorExists(DependencyObject containingElement)
        {
            return Interaction.GetBehaviors(containingElement).OfType<LocalViewModelBehavior>().Any();
        }

        #endregion

        #region Properties

        public object ViewModel
        {
            get { return GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        #endregion

        #region Methods

        protected override void OnAttached()
        {
            base.OnAttached();

            // Activation tracking applies only when the associated object is a Window.
            Window associatedObjectAsWindow = AssociatedObject as Window;
            if (associatedObjectAsWindow != null)
            {
                associatedObjectAsWindow.Activated += OnAssociatedObjectActivated;
            }

            AssociatedObject.IsVisibleChanged += AssociatedObject_IsVisibleChanged;
            UpdateIsInContext();
        }

        protected override void OnDetaching()
        {
            AssociatedObject.IsVisibleChanged -= AssociatedObject_IsVisibleChanged;

            Window associatedObjectAsWindow = AssociatedObject as Window;
            if (associatedObjectAsWindow != null)
            {
                associatedObjectAsWindow.Activated -= OnAssociatedObjectActivated;
            }

            // The handlers are already removed here, and AssociatedObject is still set because
            // base.OnDetaching runs last, so this syncs the flag with visibility once more.
            UpdateIsInContext();

            base.OnDetaching();
        }

        /// <summary>
        /// The old view model is cleared only when it differs from the new one. Setting null clears
        /// the old one and leaves the rest unchanged. A non-null value set before attach is applied
        /// later by OnAttached.
        /// </summary>
        private static void ViewModelPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var oldViewModel = e.OldValue as LocalViewModel;
            var newViewModel = e.NewValue as LocalViewModel;

            if (!ReferenceEquals(oldViewModel, newViewModel))
            {
                if (oldViewModel != null)
                    oldViewModel.IsInContext = false;
            }

            LocalViewModelBehavior behavior = sender as LocalViewModelBehavior;

            if (behavior != null && e.NewValue != null)
                behavior.UpdateIsInContext();
        }

        /// <summary>
        /// e.NewValue holds the new IsVisible value.
        /// </summary>
        private void AssociatedObject_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel == null)
                return;

            UpdateIsInContext((bool)e.NewValue);
        }

        private void OnAssociatedObjectActivated(object sender, EventArgs e)
        {
            LocalViewModel viewModelAsLocalViewModel = ViewModel as LocalViewModel;

            if (viewModelAsLocalViewModel != null)
                viewModelAsLocalViewModel.MarkContextAsActive();
        }

        /// <summary>
        /// Skips when there is no view model or the behavior is not attached.
        /// </summary>
        private void UpdateIsInContext()
        {
            object viewModel = ViewModel;

            if (viewModel == null || AssociatedObject == null)
                return;

            UpdateIsInContext(AssociatedObject.IsVisible);
        }

        /// <summary>
        /// Precondition: a non-null ViewModel must be a LocalViewModel, otherwise the assertion
        /// fails.
        /// </summary>
        private void UpdateIsInContext(bool val)
        {
            LocalViewModel viewModel = ViewModel as LocalViewModel;
            Assert.IsNotNull(viewModel, $"The behavior cannot be attached to an element of type {AssociatedObject.GetType().FullName} because it is not derived from an IFrameworkElement.");
            viewModel.IsInContext = val;
        }

        #endregion
    }
}
