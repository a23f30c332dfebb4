/*
 * Swaps a placeholder RibbonGroup inside its parent RibbonTab for a view RibbonGroup, or removes
 * the placeholder from the tab when no view is given.
 */
using Microsoft.Windows.Controls.Ribbon;
using Peldevio.ApplicationFramework.Common.WindowManagement;
using System.Windows;

namespace Peldevio.ApplicationFramework.Common.Regions.RegionAdapters
{
    public class RibbonGroupRegionAdapter : IRegionAdapter
    {
        public void Adapt(FrameworkElement region, FrameworkElement view)
        {
            RibbonGroup ribbonGroupRegion = (RibbonGroup)region;
            // Casting a null view gives null without error, which selects removal below.
            RibbonGroup ribbonGroupView = (RibbonGroup)view;

            if (ribbonGroupView != null)
            {
                ReplaceRibbonGroup(ribbonGroupRegion, ribbonGroupView);
                return;
            }

            RemoveRibbonGroup(ribbonGroupRegion);
        }

        private static void RemoveRibbonGroup(RibbonGroup ribbonGroupRegion)
        {
            var parentTab = (RibbonTab)ribbonGroupRegion.Parent;
            parentTab.Items.Remove(ribbonGroupRegion);
        }

        private static void ReplaceRibbonGroup(RibbonGroup ribbonGroupRegion, RibbonGroup ribbonGroupView)
        {
            var parentTab = (RibbonTab)ribbonGroupRegion.Parent;
            // Removing and then inserting at the same index keeps the view at the placeholder's
            // position among the tab's groups.
            var regionIndex = parentTab.Items.IndexOf(ribbonGroupRegion);
            parentTab.Items.RemoveAt(regionIndex);
            parentTab.Items.Insert(regionIndex, ribbonGroupView);
        }
    }
}
