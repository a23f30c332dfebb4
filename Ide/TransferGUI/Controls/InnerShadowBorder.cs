using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TransferGUI.Controls
{
	/// <summary>
	/// A border with inner shadows.
	/// </summary>
	public class InnerShadowBorder : UserControl
	{
		/// <summary>
		///     Identifies the <see cref="ShadowDepth" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowDepthProperty =
			DependencyProperty.Register("ShadowDepth", typeof(double), typeof(InnerShadowBorder), new PropertyMetadata(4.0));

		/// <summary>
		///     Identifies the <see cref="ShadowBlurRadius" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowBlurRadiusProperty =
			DependencyProperty.Register("ShadowBlurRadius", typeof(double), typeof(InnerShadowBorder),
			                            new PropertyMetadata(5.0));

		/// <summary>
		///     Identifies the <see cref="ShadowDirection" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowDirectionProperty =
			DependencyProperty.Register("ShadowDirection", typeof(double), typeof(InnerShadowBorder),
			                            new PropertyMetadata(6.0));

		/// <summary>
		///     Identifies the <see cref="ShadowColor" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowColorProperty =
			DependencyProperty.Register("ShadowColor", typeof(Color), typeof(InnerShadowBorder),
			                            new PropertyMetadata(Colors.Black));

		/// <summary>
		///     Identifies the <see cref="ShadowOpacity" /> dependency property.
		/// </summary>
		public static readonly DependencyProperty ShadowOpacityProperty =
			DependencyProperty.Register("ShadowOpacity", typeof(double), typeof(InnerShadowBorder), new PropertyMetadata(4.0));

		/// <summary>
		///     Identifies the <see cref="CornerRadius"/> dependency property.
		/// </summary>
		public static readonly DependencyProperty CornerRadiusProperty =
			DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(InnerShadowBorder), new PropertyMetadata(default(CornerRadius)));

		/// <summary>
		///     Gets or sets the shadow depth.
		/// </summary>
		/// <value>The shadow depth.</value>
		public double ShadowDepth
		{
			get => (double)GetValue(ShadowDepthProperty);
            set => SetValue(ShadowDepthProperty, value);
        }

		/// <summary>
		///     Gets or sets the shadow blur radius.
		/// </summary>
		/// <value>The shadow blur radius.</value>
		public double ShadowBlurRadius
		{
			get => (double)GetValue(ShadowBlurRadiusProperty);
            set => SetValue(ShadowBlurRadiusProperty, value);
        }

		/// <summary>
		///     Gets or sets the shadow direction.
		/// </summary>
		/// <value>The direction.</value>
		public double ShadowDirection
		{
			get => (double)GetValue(ShadowDirectionProperty);
            set => SetValue(ShadowDirectionProperty, value);
        }

		/// <summary>
		///     Gets or sets the color of the shadow.
		/// </summary>
		/// <value>The color of the shadow.</value>
		public Color ShadowColor
		{
			get => (Color)GetValue(ShadowColorProperty);
            set => SetValue(ShadowColorProperty, value);
        }

		/// <summary>
		///     Gets or sets the opacity of the shadow.
		/// </summary>
		/// <value>The shadow opacity.</value>
		public double ShadowOpacity
		{
			get => (double)GetValue(ShadowOpacityProperty);
            set => SetValue(ShadowOpacityProperty, value);
        }

		/// <summary>
		///     Gets or sets the corner radius.
		/// </summary>
		/// <value>The radius of the corner.</value>
		public CornerRadius CornerRadius
		{
			get => (CornerRadius)GetValue(CornerRadiusProperty);
			set => SetValue(CornerRadiusProperty, value);
        }

		/// <summary>
		///     Initializes a new instance of the <see cref="InnerShadowBorder" /> class.
		/// </summary>
		public InnerShadowBorder()
		{
			// Border set to 2 on every new instance.
			BorderThickness = new Thickness(2.0);
		}
	}
}
