using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Controls
{
    /// <summary>
    /// Attached property that pushes a parameter into a menu item's CommandParameter and refreshes
    /// the command's enabled state.
    /// </summary>
    public static class BoundMenuItemCommand
    {
        /// <summary>
        /// Register the dependency property
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.RegisterAttached("Parameter",
          typeof(object), typeof(BoundMenuItemCommand), new UIPropertyMetadata(null,
          new PropertyChangedCallback(OnParameterPropertyChanged)));

        /// <summary>
        /// Gets the Parameter property. This dependency property
        /// indicates the parameter to be sent to the execute method
        /// of the command bound to the menuitem.
        /// </summary>
        public static object GetParameter(DependencyObject obj)
        {
            return obj.GetValue(ParameterProperty);
        }

        /// <summary>
        /// Sets the Parameter property. This dependency property
        /// indicates the parameter to be sent to the execute method
        /// of the command bound to the menuitem.
        /// </summary>
        public static void SetParameter(DependencyObject obj, object value)
        {
            obj.SetValue(ParameterProperty, value);
        }

        /// <summary>
        /// Method that gets called when the value of the dependency property
        /// changes at runtime.
        /// </summary>
        private static void OnParameterPropertyChanged(DependencyObject dependencyObject,
          DependencyPropertyChangedEventArgs e)
        {
            // Ignored on anything other than a MenuItem.
            MenuItem menuItem = dependencyObject as MenuItem;
            if (menuItem == null)
            {
                return;
            }

            // Set before the command check, so the parameter is in place even when the command is
            // bound later.
            menuItem.CommandParameter = e.NewValue;
            if (menuItem.Command == null)
            {
                return;
            }

            // Only IProjectItem delegate commands are asked to re-query CanExecute; other commands
            // see the new parameter only on their next own refresh.
            if (menuItem.Command is DelegateCommand<IProjectItem>)
            {
                ((DelegateCommand<IProjectItem>)menuItem.Command).RaiseCanExecuteChanged();
            }
        }
    }
}
