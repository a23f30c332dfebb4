/*
 * Resizes a layout object from a fixed corner and forces equal sides while Shift is held. Resize
 * records the adapter and corner it was given, and ToggleEqualSidesOff relies on those stored
 * values, so Resize must run before it.
 */
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout
{
    public class ElementDrawer
    {
        protected Corner m_ElementFixedCorner;
        [SuppressMessage("Microsoft.Performance", "CA1805:DoNotInitializeUnnecessarily")]
        protected ILayoutObjectAdapter m_LayoutObjectAdapter = null;
        
        private readonly IModifierKeysInfo modifierKeys;

        protected IModifierKeysInfo ModifierKeys
        {
            get { return modifierKeys; }
        }
        
        public ElementDrawer(IModifierKeysInfo modifierKeysInfo)
        {
            this.modifierKeys = modifierKeysInfo;
        }
        
        public void Resize(ILayoutObjectAdapter layoutObjectAdapter, double width, double height, Corner fixedCorner)
        {
            m_ElementFixedCorner = fixedCorner;
            m_LayoutObjectAdapter = layoutObjectAdapter;

            if (ModifierKeys.ShiftKeyDown == false)
            {
                layoutObjectAdapter.Resize(width, height, fixedCorner);
                return;
            }

            // Both sides take the larger value, so 30 by 50 becomes 50 by 50.
            Size squareSize = GetSizeForEqualSides(width, height);
            m_LayoutObjectAdapter.Resize(squareSize.Width, squareSize.Height, m_ElementFixedCorner);
        }

        private Size GetSizeForEqualSides(double width, double height)
        {
            double maxValue = Math.Max(width, height);
            return new Size(maxValue, maxValue);
        }

        public void ToggleEqualSidesOff(Point startPosition, Point currentMousePosition)
        {
            double width = default(double);
            double height = default(double);

            // The size comes from the absolute mouse offset from the start point: start (100,100)
            // and mouse (70,140) give 30 by 40, whichever way the drag went.
            var length = new Point(currentMousePosition.X - startPosition.X, currentMousePosition.Y - startPosition.Y);

            width = Math.Abs(length.X);
            height = Math.Abs(length.Y);

            m_LayoutObjectAdapter.Resize(width, height, m_ElementFixedCorner);
        }

        public void ToggleEqualSidesOn(ILayoutObjectAdapter layOutObjectAdapter, Corner fixedCorner)
        {
            // Reapplies the object's current size through Resize, so the object becomes square
            // only if Shift is down at this call.
            Resize(layOutObjectAdapter, layOutObjectAdapter.Width, layOutObjectAdapter.Height, fixedCorner);
        }
    }
}
