/*
 * Temporarily expands a minimized ribbon while a control is interacted with, then minimizes it
 * again afterwards. The IsInteractedWith coerce callback serves as the hook: each coercion passes
 * the value to TestRibbonMinimized and returns it unchanged. The originalMinized flag records
 * whether this behavior was the one that expanded the ribbon.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    using System.Windows;
    using Microsoft.Windows.Controls.Ribbon;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Peldevio.ApplicationFramework.Common.Utilities;


    public class NoMinimizeRibbonDuringInteractionBehavior : LocalizedBehaviorBase<Control>
    {
        public static readonly DependencyProperty IsInteractedWithProperty = 
            DependencyProperty.Register("IsInteractedWith", typeof(bool), 
            typeof(NoMinimizeRibbonDuringInteractionBehavior),
            new FrameworkPropertyMetadata(false, null, CoerceIsInteractedWith));

        public bool IsInteractedWith
        {
            get { return (bool)GetValue(IsInteractedWithProperty); }
            set { SetValue(IsInteractedWithProperty, value); }
        }

        static object CoerceIsInteractedWith(DependencyObject dependencyObject, object value)
        {
            NoMinimizeRibbonDuringInteractionBehavior noMinimizeRibbonDuringInteractionBehavior = dependencyObject as NoMinimizeRibbonDuringInteractionBehavior;
            if (noMinimizeRibbonDuringInteractionBehavior != null)
            {
                noMinimizeRibbonDuringInteractionBehavior.TestRibbonMinimized((bool)value);
            }

            return value;
        }

        public static readonly DependencyProperty RibbonTabProperty =
            DependencyProperty.Register("RibbonTab", typeof(RibbonTab),
                typeof(NoMinimizeRibbonDuringInteractionBehavior), new PropertyMetadata(null));

        public RibbonTab RibbonTab
        {
            get { return (RibbonTab)GetValue(RibbonTabProperty); }
            set { SetValue(RibbonTabProperty, value); }
        }

        /// <summary>
        /// Set only when this behavior un-minimized the ribbon, so a ribbon that was already
        /// expanded is never minimized by it.
        /// </summary>
        bool originalMinized;
        /// <summary>
        /// Example: with the ribbon minimized, true expands it, focuses the tab and sets the flag;
        /// a later false clears the flag and minimizes it again. A second true in between finds the
        /// ribbon expanded and keeps the flag. RibbonTab must be non-null whenever either branch
        /// reaches it.
        /// </summary>
        private void TestRibbonMinimized(bool hideRibbon)
        {
            if (hideRibbon)
            {
                bool ribbonMinimized = RibbonTab.Ribbon.IsMinimized;
                if (ribbonMinimized)
                {
                    RibbonTab.Ribbon.IsMinimized = false;

                    RibbonTab.Focus();
                    Keyboard.Focus(RibbonTab);
                    originalMinized = true;
                    return;
                }
            }

            if (originalMinized && !hideRibbon)
            {
                originalMinized = false;
                RibbonTab.Ribbon.IsMinimized = true;
            }
        }
    }
}
