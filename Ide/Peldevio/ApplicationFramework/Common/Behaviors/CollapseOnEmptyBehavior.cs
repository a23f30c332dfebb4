using System.Windows;

namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    /// <summary>
    /// This Behavior will collapse any framework element it is attached to.
    /// If that framework element has a value set, it will also reset the visibility
    /// to visible.  Since this behavior is built on primitives only, it can be used
    /// with any implementation of an element, i.e. a TextBox.
    /// </summary>
    public class CollapseOnEmptyBehavior : LocalizedBehaviorBase<FrameworkElement>
    {
        #region DependencyProperty Value

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(object),
            typeof(CollapseOnEmptyBehavior),
            new UIPropertyMetadata(null, OnValueChanged));

        /// <summary>
        /// Only reacts once attached; before that, OnAttached applies the current value.
        /// </summary>
        static private void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var behavior = (CollapseOnEmptyBehavior)d;

            if (behavior.AssociatedObject is null)
            {
                return;
            }
            
            // A non-empty string or any non-null object shows the element; null or "" collapses
            // it.
            if (!NullOrWhiteSpace(e.NewValue))
            {
                behavior.Do(Visibility.Visible);
            }
            else
            {
                behavior.Do(Visibility.Collapsed);
            }
        }

        private static bool NullOrWhiteSpace(object o)
        {
            if (o is null)
            {
                return true;
            }

            // Only null or empty strings count as empty; "  " stays visible despite the method
            // name.
            if (o is string s)
            {
                return string.IsNullOrEmpty(s);
            }

            return false;
            
        }

        /// <summary>
        /// Applies the initial state, since a Value set before attaching was ignored by
        /// OnValueChanged.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            if (NullOrWhiteSpace(Value))
            {
                Do(Visibility.Collapsed);
            }
            else
            {
                Do(Visibility.Visible);
            }
        }

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
        #endregion

        #region Methods

        private void Do(Visibility visibility)
        {
            // Skips the write when the visibility already matches.
            if (AssociatedObject.Visibility == visibility)
            {
                return;
            }

            AssociatedObject.Visibility = visibility;
        }
        #endregion
    }
}
