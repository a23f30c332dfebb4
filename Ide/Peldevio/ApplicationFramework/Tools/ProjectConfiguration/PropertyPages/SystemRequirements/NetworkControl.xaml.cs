/*
 * Code-behind for a user control whose constructor only loads its markup-defined content through
 * InitializeComponent.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    using System.Windows.Controls;

    public partial class NetworkControl : UserControl
    {
        #region Constructors

        public NetworkControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
