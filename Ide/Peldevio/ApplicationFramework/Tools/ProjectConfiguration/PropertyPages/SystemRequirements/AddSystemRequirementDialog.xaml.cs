/*
 * Code-behind for a WPF window whose constructor only builds the layout declared in its paired
 * XAML markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    /// <summary>
    /// 新增系統需求的對話方塊
    /// </summary>
    internal partial class AddSystemRequirementDialog : Window
    {
        public AddSystemRequirementDialog()
        {
            InitializeComponent();
        }
    }
}
