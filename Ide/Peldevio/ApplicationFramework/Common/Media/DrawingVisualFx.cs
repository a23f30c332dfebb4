using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Peldevio.ApplicationFramework.Common.Media
{
    /// <summary>
    /// Provides a visually rendered effect for implementing drawing classes.
    /// </summary>
    public class DrawingVisualFx : DrawingVisual
    {
        static DrawingVisualFx()
        {
            // Register Effect property.  Set AffectsRender as true to ensure rendering update triggered when it changes.
            FrameworkPropertyMetadata metadata = new FrameworkPropertyMetadata(
                null, FrameworkPropertyMetadataOptions.AffectsRender, OnEffectChanged);

            // Reuses the Effect property that UIElement already defines, so the same property
            // identifier and default value apply to this type.
            EffectProperty = UIElement.EffectProperty.AddOwner(typeof (DrawingVisualFx),metadata);
        }

        /// <summary>
        /// Gets or sets the effect that is applied to the visual effect.
        /// </summary>
        public System.Windows.Media.Effects.Effect Effect
        {
            get { return (System.Windows.Media.Effects.Effect) GetValue(EffectProperty); }
            set { SetValue(EffectProperty, value); }
        }

        public static readonly DependencyProperty EffectProperty;
        /// <summary>
        /// Copies each new Effect value into the protected VisualEffect of the base Visual, which
        /// is what actually renders the effect; a null value clears it.
        /// </summary>
        static void OnEffectChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DrawingVisualFx drawingVisual = d as DrawingVisualFx;
            if (drawingVisual != null)
            {
                drawingVisual.VisualEffect = (System.Windows.Media.Effects.Effect)e.NewValue;
            }
        }
    }
}
