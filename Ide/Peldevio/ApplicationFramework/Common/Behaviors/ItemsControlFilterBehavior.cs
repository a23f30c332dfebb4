/*
 * Keeps an ItemsControl's Items.Filter in step with a filter text and a two-argument match
 * function, which are both bindable dependency properties. ApplyFilter does all the work and runs
 * whenever either property changes, when the control loads and when its DataContext changes.
 * Non-blank text installs a predicate that calls the function with each item and the text. Blank
 * or whitespace text replaces any existing filter with a shared accept-all predicate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    public class ItemsControlFilterBehavior : Behavior<ItemsControl>
    {
        /// <summary>
        /// A single shared instance, so ApplyFilter can tell by reference whether the accept-all
        /// filter is already installed and skip assigning it again.
        /// </summary>
        private static readonly Predicate<object> PassthroughFilter = o => true;

        public static readonly DependencyProperty FilterProperty =
            DependencyProperty.Register("Filter", typeof(string), typeof(ItemsControlFilterBehavior), new PropertyMetadata(OnFilterPropertyChanged));

        public string Filter
        {
            get { return (string)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        public static readonly DependencyProperty FilterFunctionProperty =
            DependencyProperty.Register("FilterFunction", typeof(Func<object, string, bool>), typeof(ItemsControlFilterBehavior), new PropertyMetadata(OnFilterPropertyChanged));

        public Func<object, string, bool> FilterFunction
        {
            get { return (Func<object, string, bool>)GetValue(FilterFunctionProperty); }
            set { SetValue(FilterFunctionProperty, value); }
        }
     
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += AssociatedObjectOnLoaded;
            AssociatedObject.DataContextChanged += AssociatedObjectOnDataContextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= AssociatedObjectOnLoaded;
            AssociatedObject.DataContextChanged -= AssociatedObjectOnDataContextChanged;
        }

        /// <summary>
        /// Serves both Filter and FilterFunction, so changing either one reapplies the filter at
        /// once.
        /// </summary>
        private static void OnFilterPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var control = (ItemsControlFilterBehavior)sender;
            control.ApplyFilter();
        }

        private void AssociatedObjectOnLoaded(object sender, RoutedEventArgs e)
        {
            ApplyFilter();
        }

        private void AssociatedObjectOnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            var filterText = Filter;
            var filter = FilterFunction;
            // A null text or function leaves the current filter as it is. Whitespace text is
            // different, because it resets the filter below.
            if (AssociatedObject == null || filterText == null || filter == null)
                return;

            if(string.IsNullOrWhiteSpace(filterText))
            {
                // When no filter is installed, every item already shows, so nothing needs to be
                // assigned.
                if (AssociatedObject.Items.Filter != null)
                {
                    if (AssociatedObject.Items.Filter != PassthroughFilter)
                    {
                        try
                        {
                            // An InvalidOperationException from this assignment is ignored, so the
                            // previous filter stays in place.
                            AssociatedObject.Items.Filter = PassthroughFilter;
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                }
            }
            else
            {
                // The closure captures the text and function read above. A later change reaches
                // the items only because the property callback builds a new predicate.
                AssociatedObject.Items.Filter = o => filter(o, filterText);
            }
        }
    }
}
