/*
 * Defines fixed WPF resource keys for ribbon brushes: background, border and foreground, plus
 * background and border for the checked, focused, mouse-over and pressed states. Theme
 * dictionaries and controls both refer to these properties, so they find the same entries. The
 * static constructor creates every key before any property is first read.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Resources.Themes
{
    /// <summary>
    /// Theme-dependent resources.
    /// </summary>
    public static class ThemeIde
    {
        /// <summary>
        /// Each key pairs typeof(ThemeIde) with a string ID. Two ComponentResourceKeys match only
        /// when both the type and the ID are equal, so the ID strings here must match those used
        /// where the resources are defined.
        /// </summary>
        static ThemeIde()
        {
            // Only this key can be reassigned later through its public setter. Code that read it
            // earlier keeps the key it got.
            RibbonBackgroundKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonBackground");
            RibbonBorderBrushKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonBorderBrush");
            RibbonCheckedBackgroundKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonCheckedBackground");
            RibbonCheckedBorderBrushKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonCheckedBorderBrush");
            RibbonFocusedBackgroundKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonFocusedBackground");
            RibbonFocusedBorderBrushKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonFocusedBorderBrush");
            RibbonForegroundKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonForeground");
            RibbonMouseOverBackgroundKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonMouseOverBackground");
            RibbonMouseOverBorderBrushKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonMouseOverBorderBrush");
            RibbonPressedBackgroundKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonPressedBackground");
            RibbonPressedBorderBrushKey = new ComponentResourceKey(typeof(ThemeIde), "RibbonPressedBorderBrush");
        }

        /// <summary>
        /// The setters are private so the keys cannot be swapped after the static constructor has
        /// run; only the ribbon background's is public, for the integrator tools set their own.
        /// </summary>
        public static ComponentResourceKey RibbonBackgroundKey { get; set; }

        /// <summary>
        /// With a private setter, only code in this class assigns these keys, and here only the
        /// static constructor does.
        /// </summary>
        public static ComponentResourceKey RibbonBorderBrushKey { get; private set; }

        public static ComponentResourceKey RibbonCheckedBackgroundKey { get; private set; }

        public static ComponentResourceKey RibbonCheckedBorderBrushKey { get; private set; }

        public static ComponentResourceKey RibbonFocusedBackgroundKey { get; private set; }

        public static ComponentResourceKey RibbonFocusedBorderBrushKey { get; private set; }

        public static ComponentResourceKey RibbonForegroundKey { get; private set; }

        /// <summary>
        /// The interaction states come in pairs: each has a background key and a matching border
        /// brush key.
        /// </summary>
        public static ComponentResourceKey RibbonMouseOverBackgroundKey { get; private set; }

        public static ComponentResourceKey RibbonMouseOverBorderBrushKey { get; private set; }

        public static ComponentResourceKey RibbonPressedBackgroundKey { get; private set; }

        public static ComponentResourceKey RibbonPressedBorderBrushKey { get; private set; }
    }
}
