/*
 * Gives a user control's text boxes a working clear button. When a TextBox raises Loaded, a Click
 * handler is attached to it, and Unloaded detaches it. OnClick then empties that box only when the
 * click started on a Button named PART_ClearButton.
 */
namespace Peldevio.ApplicationFramework.Tools.About
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class FeatureConfiguration : UserControl
    {
        public FeatureConfiguration()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // Passing true makes OnClick run even when a button inside the box has already
                // marked the Click as handled; without it those clicks would never arrive here.
                textBox.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnClick), true);
            }
        }

        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // A new delegate still removes the earlier one, because delegates compare equal by
                // target and method.
                textBox.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnClick));
            }
        }

        private void OnClick(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is Button button))
            {
                return;
            }

            if (button.Name == "PART_ClearButton")
            {
                if (sender is TextBox textBox)
                {
                    textBox.Clear();
                }
            }
        }
    }
}
