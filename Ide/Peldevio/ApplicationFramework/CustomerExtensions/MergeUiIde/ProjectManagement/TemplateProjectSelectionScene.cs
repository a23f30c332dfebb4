/*
 * A WPF user control with no logic beyond building its content on construction.
 */
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    public partial class TemplateProjectSelectionScene : UserControl
    {
        public TemplateProjectSelectionScene()
        {
            // Named child elements are only usable after this call.
            InitializeComponent();
        }
    }
}
