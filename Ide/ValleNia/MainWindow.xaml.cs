/*
 * Lets a left mouse press drag the window, closes it when the close command runs, and enables that
 * command from a static flag. The flag is shared by every instance: the constructor sets it true,
 * and ChangeCloseButtonEnabledState can change it from anywhere, with the new value read the next
 * time WPF requeries the command.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace ValleNia
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so changing it affects the close command of every MainWindow, not just one.
        /// </summary>
        private static bool m_IsCloseEnabled;

        public MainWindow()
        {
            InitializeComponent();
            m_IsCloseEnabled = true;
        }

        private void CloseCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void MainWindow_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void OnCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = m_IsCloseEnabled;
        }

        public static void ChangeCloseButtonEnabledState(bool enabled)
        {
            m_IsCloseEnabled = enabled;
        }
    }
}
