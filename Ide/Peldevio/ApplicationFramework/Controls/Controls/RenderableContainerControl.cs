/*
 * Maps a named template part, or any descendant element, to an integer System.Drawing.Rectangle in
 * this control's coordinates. The name overload looks up the part in the applied template and
 * passes it to the element overload. That overload transforms the element's corners to this
 * control and truncates the result. A missing name, part or transform yields Rectangle.Empty.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class RenderableContainerControl : RenderableControl
    {
        protected virtual System.Drawing.Rectangle GetBounds(string elementPartName)
        {
            if (string.IsNullOrEmpty(elementPartName))
            {
                return System.Drawing.Rectangle.Empty;
            }

            FrameworkElement e = GetTemplateChild(elementPartName) as FrameworkElement;

            if (e == null)
            {
                return System.Drawing.Rectangle.Empty;
            }

            return GetBounds(e);
        }

        protected virtual System.Drawing.Rectangle GetBounds(FrameworkElement element)
        {
            if (element == null)
            {
                return System.Drawing.Rectangle.Empty;
            }

            GeneralTransform generalTransform = GetTransform(element, this);

            if (generalTransform == null)
            {
                return System.Drawing.Rectangle.Empty;
            }

            // m_BottomRight is overwritten with the element's actual size on each call before
            // being mapped, so its earlier contents do not matter.
            System.Windows.Point topLeft = generalTransform.Transform(m_TopLeft);
            m_BottomRight.X = element.ActualWidth;
            m_BottomRight.Y = element.ActualHeight;

            System.Windows.Point bottomRight = generalTransform.Transform(m_BottomRight);

            // Values truncate toward zero; for example, corners (10.7, 5.2) and (60.9, 25.8) give
            // Rectangle(10, 5, 50, 20).
            return new System.Drawing.Rectangle((int)topLeft.X, (int)topLeft.Y, (int)(bottomRight.X - topLeft.X),
                (int)(bottomRight.Y - topLeft.Y));
        }

        public static GeneralTransform GetTransform(FrameworkElement frameworkElement, Visual ancestor)
        {
            if (frameworkElement == null)
            {
                // A null element gets the identity transform rather than an exception.
                return Transform.Identity;
            }

            // WPF throws InvalidOperationException here if ancestor is not an ancestor of the
            // element in the visual tree.
            return frameworkElement.TransformToAncestor(ancestor);
        }
    }
}
