using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Controls.Ribbon.Controls
{
    /// <summary>
    /// Picks a brush: a combo box whose drop-down is opened by its page and whose SelectedColor
    /// holds the brush shown and chosen.
    /// </summary>
    public class BrushPicker : ComboBox
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(nameof(SelectedColor), typeof(Brush), typeof(BrushPicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Brush SelectedColor
        {
            get { return (Brush)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }
    }

    /// <summary>
    /// The brush picker for brushes that may be gradients (backgrounds).
    /// </summary>
    public class GradientBrushPicker : BrushPicker
    {
    }
}
