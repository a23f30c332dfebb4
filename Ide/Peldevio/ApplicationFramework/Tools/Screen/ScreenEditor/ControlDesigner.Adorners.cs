using System.Windows;
using System.Windows.Shapes;
using Core.Controls.Api.Visualization;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor
{
    /// <summary>
    /// The selection adorner of the designed element and its rotation handles.
    /// </summary>
    public partial class ControlDesigner
    {
        /// <summary>
        /// Creates the selection adorner fitting the element (line handles for a Line, rotation handles where
        /// rotation is supported, else the rectangle) and adds it to the element's adorner layer.
        /// </summary>
        private void AddAdorner()
        {
            if(Element is Line)
                Adorner = new ModifyingLineAdorner(Element, m_parentDesignerHost);
            else if(IsRotationSupported)
                Adorner = new ModifyingRectangleRotationAdorner(Element, m_parentDesignerHost);
            else
                Adorner = new ModifyingRectangleAdorner(Element, m_parentDesignerHost);

            Adorner.Visibility = Visibility.Visible;
            if(AdornerLayer != null)
                AdornerLayer.Add(Adorner);

            ToggleRotationAdorner();
        }

        /// <summary>
        /// An element can be rotated unless its type is marked NonRotatable.
        /// </summary>
        private static bool IsRotatable(FrameworkElement element)
        {
            return element != null && !element.GetType().IsDefined(typeof(NonRotatableAttribute), true);
        }

        /// <summary>
        /// Shows or hides the rotation handles of the selection adorner; they are shown only where they can be.
        /// </summary>
        protected virtual void ToggleRotationAdorner(bool showRotationAdorner)
        {
            var rotationAdorner = Adorner as ModifyingRectangleRotationAdorner;
            if(rotationAdorner == null)
                return;

            rotationAdorner.ShowRotationThumbs = showRotationAdorner && CanShowRotationAdorner;
        }

        /// <summary>
        /// Texts of the control designer.
        /// </summary>
        private static class R
        {
            public static string ConstrolElementNotSupported_Polyline
            {
                get { return "ConstrolElementNotSupported_Polyline"; }
            }
        }
    }
}
