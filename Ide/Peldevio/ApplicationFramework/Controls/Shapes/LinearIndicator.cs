using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls.Shapes
{
	/// <summary>
	/// An abstract <see cref="Indicator"/>-control with an apearance that depends on a <see cref="Orientation"/>-property.
	/// </summary>
	public abstract class LinearIndicator : Indicator
	{

		#region Properties

		/// <summary>
		/// Determines whether a UI container is in Horizontal or Vertical orientation. AffectsMeasure
		/// </summary>
		public static readonly DependencyProperty OrientationProperty;

		static LinearIndicator()
		{
			// The default orientation is taken from LinearMeterBase, so both kinds of control
			// start with the same orientation. Reusing the StackPanel property keeps the same
			// Orientation type and validation.
			var orientationMetadata = new FrameworkPropertyMetadata(Peldevio.ApplicationFramework.Controls.Controls.LinearMeterBase.OrientationProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure);
			// AffectsMeasure only remeasures the control. Bar sets its content size only when a
			// range property changes or on Loaded, so switching orientation alone does not resize
			// the content.
			OrientationProperty = StackPanel.OrientationProperty.AddOwner(typeof(LinearIndicator), orientationMetadata);
		}

        
		/// <summary>
		/// Gets or sets the orientation of a <see cref="LinearIndicator"/>-control.
		/// </summary>
		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		#endregion // Properties
	}
}
