/*
 * Shows a view inside a ContentControl region by setting its Content; a null view leaves the
 * region's current content in place.
 */
using System.Windows;
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Common.WindowManagement;

namespace Peldevio.ApplicationFramework.Common.Regions.RegionAdapters
{
    public class ContentControlRegionAdapter : IRegionAdapter
    {
        public void Adapt(FrameworkElement region, FrameworkElement view)
        {
            if (view == null) return;
            var contentControl = (ContentControl)region;
            contentControl.Content = view;
        }
    }
}
