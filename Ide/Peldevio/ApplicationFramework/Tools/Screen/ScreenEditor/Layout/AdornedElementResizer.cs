using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout
{
    public class AdornedElementResizer
    {
        protected Corner m_ElementFixedCorner;
        protected ILayoutObjectAdapter m_LayoutObjectAdapter;

        private readonly IModifierKeysInfo m_ModifierKeysInfo;
        private double? m_OriginalSize;
        private bool m_ResizingWidthMoreThanHeight;

        protected IModifierKeysInfo ModifierKeys
        {
            get { return m_ModifierKeysInfo; }
        }

        public AdornedElementResizer(IModifierKeysInfo modifierKeysInfo)
        {
            m_ModifierKeysInfo = modifierKeysInfo;
        }

        /// <summary>
        /// Returns true for corner 0, TopLeft, TopRight and BottomLeft, which turns off the aspect
        /// lock for them. Only the remaining corner values resize with the ratio kept.
        /// </summary>
        private bool KeepWidthAndHeight
        {
            get
            {
                if (m_ElementFixedCorner == 0 || 
                    (m_ElementFixedCorner == Corner.TopLeft ||
                    m_ElementFixedCorner == Corner.TopRight ||
                    m_ElementFixedCorner == Corner.BottomLeft))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary> 
        /// Deactivates the lock that keeps the aspect ratio of an element at 
        /// resize. This should be called whenever resizing of an element ends. 
        /// </summary>
        public void ToggleOffActiveResize()
        {
            // Clearing the ratio makes the next Shift resize capture a new one from its own
            // requested size.
            m_OriginalSize = null;
        }
        private Size GetSizeKeepingAspectRatio(double width, double height)
        {
            CheckOriginalSize(width, height);
            if (m_ResizingWidthMoreThanHeight)
            {
                // Width drives and height follows the ratio. With a 0.5 ratio, a width of 300
                // gives 300x150.
                return new Size(width, width * m_OriginalSize.Value);
            }
            else
            {
                return new Size(height * m_OriginalSize.Value, height);
            }
        }
        private void CheckOriginalSize(double width, double height)
        {
            // The ratio is locked on the first Shift call of a resize and kept until
            // ToggleOffActiveResize. It comes from the first requested size, not from the
            // element's current size.
            if (m_OriginalSize != null)
            {
                return;
            }
            // Shorter side over longer side, so the ratio is at most 1. For 200x100 it is 0.5 and
            // width leads. For equal sides it is 1 and height leads.
            m_OriginalSize =  Math.Min(width, height) / Math.Max(width, height);
            m_ResizingWidthMoreThanHeight = width > height;
        }

        /// <summary>
        /// Resizes the given shape. If the shift key is currently pressed then another 
        /// resize-algo is used which respects the width to height ratio of the object.
        /// This is determined during the first call and is than kept unless you call
        /// <code>Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Layout.AdornedElementResizer.ToggleOffActiveResize</code>
        /// </summary>
        public void Resize(ILayoutObjectAdapter layoutObjectAdapter, double width, double height, Corner fixedCorner)
        {
            m_ElementFixedCorner = fixedCorner;
            m_LayoutObjectAdapter = layoutObjectAdapter;
            // Shift is read on every call, so releasing it mid-drag goes back to free resizing
            // while keeping the locked ratio for later.
            if (ModifierKeys.ShiftKeyDown && !KeepWidthAndHeight)
            {
                Size newSize = GetSizeKeepingAspectRatio(width, height);
                // Passes the adjusted size with the same fixed corner, so that corner stays put
                // while the opposite one moves.
                layoutObjectAdapter.Resize(newSize.Width, newSize.Height, m_ElementFixedCorner);
            }
            else
            {
                layoutObjectAdapter.Resize(width, height, fixedCorner);
            }
        }
    }
}
