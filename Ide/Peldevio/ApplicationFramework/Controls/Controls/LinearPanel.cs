using System.Windows;
using System.Windows.Controls;
using Orientation = System.Windows.Controls.Orientation;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>The LinearPanel, arranges elements horizontally or vertically</summary>
	public class LinearPanel : Panel
	{
	    /// <summary>
		/// Identifies the Orientation dependency property.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty =
            StackPanel.OrientationProperty.AddOwner(typeof(LinearPanel),
                new FrameworkPropertyMetadata(LinearMeterBase.OrientationProperty.DefaultMetadata.DefaultValue, FrameworkPropertyMetadataOptions.AffectsArrange));

		static LinearPanel()
		{
		}

	    /// <summary>
		/// Gets or sets a value indicating whether the LinearMeter is to be arranged horizontally or vertically.
		/// </summary>
		public Orientation Orientation
        {
            get => (Orientation) GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        /// <summary>
		/// Measures an element's child nodes.
		/// </summary>
		/// <param name="availableSize">The size available for the element's child nodes.</param>
		/// <returns>The required size of the element.</returns>
		protected override Size MeasureOverride(Size availableSize)
		{
            double width = 0;
            double height = 0;
            // Each child is measured against this fixed 5x5 constraint, not against availableSize.
            var maxSize = new Size(5, 5);  // measurements during style-generation are 0, a greater proportion is needed

		    foreach (UIElement child in Children)
		    {
                child.Measure(maxSize);
		        Size childSize = child.DesiredSize;
                // Horizontal: widths add up. Height is the available height when finite, otherwise
                // the last child's height, not the largest.
                if (Orientation == Orientation.Horizontal)
                {
                    width += childSize.Width;
                    height = double.IsPositiveInfinity(availableSize.Height) ? childSize.Height : availableSize.Height;
                }
                else
                {
                    // Vertical: width is the available width when finite, otherwise the widest
                    // child. Heights add up.
                    width = double.IsPositiveInfinity(availableSize.Width)
                        ? (childSize.Width > width ? childSize.Width : width)
                        : availableSize.Width;

		            height += childSize.Height;
                }
            }

			// With no children this returns 0x0.
			return new Size(width, height);
		}

		/// <summary>
		/// Arranges the content of an element.
		/// </summary>
		/// <param name="finalSize">The size that this element should use to arrange its child elements.</param>
		/// <returns>The Size that represents the arranged size of this object and its children.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
            double cellLength;
            // With zero or one child the length is 0, which avoids dividing by zero. A single
            // child is centred on the start edge.
            if (Children.Count - 1 <= 0)
            {
                cellLength = 0;
            }
            else
            {
                // Count - 1 gaps put the first and last child on the two ends. For example, 5
                // children across 400 give 100, with centres at 0, 100, 200, 300 and 400.
                cellLength = Orientation == Orientation.Horizontal ? finalSize.Width / (Children.Count - 1) : finalSize.Height / (Children.Count - 1);
            }

            int branchNum = 0;
            // One Rect is reused for every child. The coordinate not set in a branch stays 0.
            Rect currentPosition = new Rect();
            foreach (UIElement child in Children)
            {
                double scalarPos = cellLength * branchNum;
                if (Orientation == Orientation.Horizontal)
                {
                    // Each child is centred on its position, so the end children reach half their
                    // width past the panel edges.
                    currentPosition.X = scalarPos - child.DesiredSize.Width / 2;
                    currentPosition.Height = finalSize.Height;
                    currentPosition.Width = child.DesiredSize.Width;
                }
                else
                {
                    // Vertical positions run bottom-up, so the first child sits at the bottom. A
                    // height of 200 with 3 children gives centres at 200, 100 and 0.
                    currentPosition.Y = (finalSize.Height - scalarPos) - child.DesiredSize.Height / 2;
                    currentPosition.Width = finalSize.Width;
                    currentPosition.Height = child.DesiredSize.Height;
                }

                child.Arrange(currentPosition);
                branchNum += 1;
            }

            return finalSize;
		}
	}
}
