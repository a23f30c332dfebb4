/*
 * Attached DialogResult property that lets a binding drive a Window's DialogResult. Each change to
 * the attached value is copied onto the window itself.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Common.Dialogs
{
    public static class WindowDialogResult
    { 
        public static readonly DependencyProperty DialogResultProperty = DependencyProperty.RegisterAttached("DialogResult", typeof(bool?), typeof(WindowDialogResult), new PropertyMetadata(OnDialogResultChanged));

        static void OnDialogResultChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // Elements that are not windows ignore the value.
            if (dependencyObject is not Window window)
                return;

            // Setting DialogResult on a window opened with ShowDialog closes it, and setting it on
            // any other window throws.
            window.DialogResult = e.NewValue as bool?;
        }

        public static bool? GetDialogResult(FrameworkElement element)
        {
            return (bool?)element.GetValue(DialogResultProperty);
        }

        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }
}
