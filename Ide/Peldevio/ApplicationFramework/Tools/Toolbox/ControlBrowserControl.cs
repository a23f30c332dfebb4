namespace Peldevio.ApplicationFramework.Tools.Toolbox
{
    /// <summary>
    /// Interaction logic for ControlBrowserControl.xaml
    /// </summary>
    public partial class ControlBrowserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlBrowserControl"/> class.
        /// </summary>
        public ControlBrowserControl()
        {
            // Loads the XAML markup for this control.
            this.InitializeComponent();
        }
    }
}
