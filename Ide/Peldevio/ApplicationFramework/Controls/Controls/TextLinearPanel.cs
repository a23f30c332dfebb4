/*
 * Horizontal panel that spreads its children across the arranged width so that their centers fall
 * on evenly spaced points. The first and last points sit LargestMargin in from each edge, which
 * keeps the wider end child inside the panel. For any other orientation, layout is left to
 * LinearPanel.
 */
using Peldevio.ApplicationFramework.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class TextLinearPanel : LinearPanel
    {
        /// <summary>
        /// Half the desired width of the wider end child, written on each horizontal arrange; it is
        /// the inset of the first and last center points from the panel edges.
        /// </summary>
        public static readonly DependencyProperty LargestMarginProperty = DependencyProperty.Register(
            nameof(LargestMargin),
            typeof(double),
            typeof(TextLinearPanel),
            new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsArrange));

        public double LargestMargin
        {
            get { return (double)GetValue(LargestMarginProperty); }
            set { SetValue(LargestMarginProperty, value); }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double margin = 0;

            if (this.Orientation != Orientation.Horizontal)
                return base.ArrangeOverride(finalSize);

            Size firstSize = Size.Empty;
            if (this.Children.Count > 0)
                firstSize = this.Children[0].DesiredSize;

            Size lastSize = Size.Empty;
            if (this.Children.Count > 0)
                lastSize = this.Children[(this.Children.Count - 1)].DesiredSize;

            double posX = 0;
            // 最長のマージンを求める
            LargestMargin = Math.Max(firstSize.Width, lastSize.Width) / 2;
            // A single child keeps spacing 0, and because its first and last widths are equal it
            // is placed at X 0.
            if (this.Children.Count - 1 > 0)
            {
                // Spacing between center points running from LargestMargin to Width minus
                // LargestMargin; for example, Width 200, end widths 40 and 30 and three children
                // give LargestMargin 20, spacing 80 and centers 20, 100 and 180.
                margin = (finalSize.Width - LargestMargin * 2) / (this.Children.Count - 1);
            }
            Rect arrangeRawRect = new Rect();
            int i = 0;
            foreach (UIElement arrangeRaw in this.Children)
            {
                posX = margin * i;

                if (i == 0)
                {
                    // X 0 for the wider first child equals the centered position posX +
                    // LargestMargin - width/2, since its width is twice LargestMargin.
                    if (firstSize.Width >= lastSize.Width)
                        arrangeRawRect.X = posX;
                    else
                        arrangeRawRect.X = posX + LargestMargin - arrangeRaw.DesiredSize.Width / 2;
                }
                else if (i == (this.Children.Count - 1))
                {
                    // For the wider last child, X = posX makes its right edge land exactly on the
                    // panel width.
                    if (lastSize.Width >= firstSize.Width)
                        arrangeRawRect.X = posX;
                    else
                        arrangeRawRect.X = posX + LargestMargin - arrangeRaw.DesiredSize.Width / 2;
                }
                else
                    arrangeRawRect.X = posX + LargestMargin - arrangeRaw.DesiredSize.Width / 2;

                arrangeRawRect.Width = arrangeRaw.DesiredSize.Width;
                // Each child keeps its desired width but takes the full panel height.
                arrangeRawRect.Height = finalSize.Height;
                arrangeRaw.Arrange(arrangeRawRect);

                i++;
            }

            return finalSize;
        }
    }
}
