namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System.Windows;
    
    /// <summary>
    /// Interaction logic for <see cref="DownloadServerDialog"/>.
    /// </summary>
    public partial class DownloadServerDialog : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadServerDialog"/> class.
        /// </summary>
        public DownloadServerDialog()
        {
            // Loads the XAML-defined layout; the window defines no content or behaviour beyond it.
            this.InitializeComponent();
        }
    }
}
