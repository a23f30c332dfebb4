namespace Peldevio.ApplicationFramework.Tools.Build
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Orders a screen's elements by their z-index (Panel.ZIndex, as the screen editor's
    /// ZIndexManager sets it), back to front.
    /// </summary>
    public class ZIndexComparer : IComparer<FrameworkElement>
    {
        public int Compare(FrameworkElement x, FrameworkElement y)
        {
            return Panel.GetZIndex(x).CompareTo(Panel.GetZIndex(y));
        }
    }
}
