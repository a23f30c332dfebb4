// Stand-in for RibbonControlsLibrary's ribbon controls (Microsoft.Windows.Controls.Ribbon): each is the ribbon control of System.Windows.Controls.Ribbon, with its look.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Windows.Controls.Ribbon
{
    public class Ribbon : System.Windows.Controls.Ribbon.Ribbon
    {
        static Ribbon()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Ribbon), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.Ribbon.Ribbon)));
        }
    }

    public class RibbonContextualTabGroup : System.Windows.Controls.Ribbon.RibbonContextualTabGroup
    {
        static RibbonContextualTabGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonContextualTabGroup), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.Ribbon.RibbonContextualTabGroup)));
        }
    }

    public class RibbonQuickAccessToolBar : System.Windows.Controls.Ribbon.RibbonQuickAccessToolBar
    {
        static RibbonQuickAccessToolBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonQuickAccessToolBar), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.Ribbon.RibbonQuickAccessToolBar)));
        }
    }

    public class RibbonWindow : System.Windows.Controls.Ribbon.RibbonWindow
    {
        static RibbonWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonWindow), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.Ribbon.RibbonWindow)));
        }
    }

    public class RibbonTab : System.Windows.Controls.Ribbon.RibbonTab
    {
        static RibbonTab()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonTab), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.Ribbon.RibbonTab)));
        }
    }

    public class RibbonGroup : System.Windows.Controls.Ribbon.RibbonGroup
    {
        static RibbonGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonGroup), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.Ribbon.RibbonGroup)));
        }
    }

    public class RibbonTextBox : System.Windows.Controls.Ribbon.RibbonTextBox
    {
        static RibbonTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonTextBox), new FrameworkPropertyMetadata(typeof(System.Windows.Controls.Ribbon.RibbonTextBox)));
        }
    }

    /// <summary>The ribbon's attached tool tip texts, kept where the ribbon keeps them.</summary>
    public static class RibbonControlService
    {
        public static string GetToolTipDescription(DependencyObject element) => System.Windows.Controls.Ribbon.RibbonControlService.GetToolTipDescription(element);

        public static void SetToolTipDescription(DependencyObject element, string value) => System.Windows.Controls.Ribbon.RibbonControlService.SetToolTipDescription(element, value);
    }
}
