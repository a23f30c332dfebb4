using Peldevio.ApplicationFramework.Common.Dialogs;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Chart.Views
{
    /// <summary>
    /// Interaction logic for ChartLabelsWindow.xaml.
    /// </summary>
    public partial class ChartLabelsWindow : DialogWindow
    {
        #region constructor
        /// <summary>
        ///   Initializes a new instance of the <see cref="ChartLabelsWindow" /> class.
        /// </summary>
        public ChartLabelsWindow()
        {
            // Loads the window content from its XAML, which declares no content of its own.
            InitializeComponent();
        }
        #endregion
    }
}
