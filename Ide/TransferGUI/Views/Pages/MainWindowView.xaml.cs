/*
 * Main window code-behind: a left-button drag moves the window, and CloseWithResult ends it with a
 * result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TransferGUI.Views.Pages
{
    /// <summary>
    /// Main window
    /// </summary>
    internal partial class MainWindowView : Window
    {
        public MainWindowView()
        {
            InitializeComponent();
        }

        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left button is held down.
            if (e.ChangedButton == MouseButton.Left & e.ButtonState == MouseButtonState.Pressed)
                this.DragMove();
        }

        public void CloseWithResult(bool result)
        {
            // Closes the window if it was shown with ShowDialog.
            DialogResult = result;
        }
    }
}
