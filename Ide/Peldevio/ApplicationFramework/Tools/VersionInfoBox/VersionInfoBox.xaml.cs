using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Tools.VersionInfoBox
{
    /// <summary>
    /// Interaction logic for VersionInfoBox.xaml
    /// </summary>
    public partial class VersionInfoBox
    {
        /// <summary>
        /// Only loads the XAML, which declares the OK button; the view model is attached from
        /// elsewhere.
        /// </summary>
        public VersionInfoBox()
        {
            this.InitializeComponent();
        }
    }
}
