/*
 * Extends the WPF progress bar for the designer and scripting, mapping colors, visibility and
 * mouse events. It hides FontSize and Foreground from the property grid and re-exposes Orientation
 * with a custom editor. The static constructor sets a black one-pixel border and replaces the
 * range defaults with Minimum 0 and Maximum 8640. Each bound is coerced so that Minimum is at
 * least 0 and Maximum at most 8640, and each is clamped against the other's current value.
 */
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.Platform;
using Core.Controls.Api;
using Peldevio.ApplicationFramework.Attributes;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.WindowsControls
{
    /// <summary>
    /// ProgressBar
    /// </summary>
    [ControlMetadata(typeof(ProgressBar), DefaultWidth = 100, DefaultHeight = 30, DisplayName = "ProgressBarObject", GroupName = "ObjectsGalleryGroupNameWindowsControls", FontIconUniCodeCharacter = "\uDB81\uDFCA", IsKeyPanelType = true)]
    [HelpID("objects.html#progress-bar-object")]
    [MappedCFType(typeof(Peldevio.ApplicationFramework.Controls.Controls.ProgressBar))]
    [MappedCFProperty("Foreground", "ForeColor")]
    [MappedCFProperty("Background", "BackColor")]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFEvent("MouseEnter", "MouseEnter", EmbeddedPlatformConstants.VxWorksTarget)]
    [MappedCFEvent("MouseLeave", "MouseLeave", EmbeddedPlatformConstants.VxWorksTarget)]
    [MappedCFEvent("MouseUp", "MouseUp")]
    [MappedCFEvent("MouseDown", "MouseDown")]
    [ScriptAdapter(typeof(Peldevio.ApplicationFramework.Controls.Script.ProgressBarAdapter))]
    public class ProgressBar : System.Windows.Controls.ProgressBar
    {
        /// <summary>
        /// Type-wide overrides run once before first use, so every instance starts with these
        /// defaults unless a style or local value replaces them.
        /// </summary>
        static ProgressBar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressBar), new FrameworkPropertyMetadata(typeof(ProgressBar)));
            Control.BorderBrushProperty.OverrideMetadata(typeof(ProgressBar), new FrameworkPropertyMetadata(Brushes.Black));
            Control.BorderThicknessProperty.OverrideMetadata(typeof(ProgressBar), new FrameworkPropertyMetadata(new Thickness(1d, 1d, 1d, 1d)));

            // No change callback is given; only the default value and the coercion are overridden.
            MinimumProperty.OverrideMetadata(typeof(ProgressBar), new FrameworkPropertyMetadata(0d, null, CoerceMinimum));
            MaximumProperty.OverrideMetadata(typeof(ProgressBar), new FrameworkPropertyMetadata(8640d, null, CoerceMaximum));
        }

        /// <summary>
        /// orientation
        /// </summary>
        [DisplayName("Property_Orientation")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.OrientationEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        new public Orientation Orientation { get { return base.Orientation; }  set { base.Orientation = value; } }
        /// <summary>
        /// Invisible property
        /// </summary>
        [Browsable(false)]
        new public double FontSize { get { return base.FontSize; } set { base.FontSize = value; } }
        /// <summary>
        /// Invisible property
        /// </summary>
        [Browsable(false)]
        new public Brush Foreground { get { return base.Foreground; } set { base.Foreground = value; } }
        #region CoerceMinimum, CoerceMaximum
        private static object CoerceMinimum(DependencyObject d, object basevalue)
        {
            double minimum = (double)basevalue;
            // Example: -5 becomes 0; 9000 with Maximum at 8640 becomes 8640; 40 with Maximum at
            // 100 is kept as given.
            if (minimum < 0)
                return (double)(0);

            ProgressBar pb = (ProgressBar)d;
            // Clamps to the current Maximum so Minimum never exceeds it at the time of coercion.
            if (minimum > pb.Maximum)
                return pb.Maximum;
            else
                return basevalue;
        }

        private static object CoerceMaximum(DependencyObject d, object basevalue)
        {
            double maximum = (double)basevalue;
            // The cap applies before the Minimum comparison. Example: 10000 becomes 8640, and 5
            // with Minimum at 10 becomes 10.
            if (maximum > 8640)
                return (double)(8640);

            ProgressBar pb = (ProgressBar)d;
            // Mirrors CoerceMinimum, so Maximum never drops below the current Minimum when it is
            // coerced.
            if (maximum < pb.Minimum)
                return pb.Minimum;
            else
                return basevalue;
        }
        #endregion
    }
}
