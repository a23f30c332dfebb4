// Stand-in for ActiproSoftware.Products.Docking.SR/SRName (Actipro Docking, not served): the docking menus' texts, which the IDE replaces with its own.
using System.Collections.Generic;

namespace ActiproSoftware.Products.Docking
{
    public enum SRName
    {
        DockingWindowNewHorizontalTabGroup,
        DockingWindowNewVerticalTabGroup,
        DockingWindowAutoHide,
        DockingWindowClose,
        DockingWindowCloseAll,
        DockingWindowFloat,
        DockingWindowDock,
        DockingWindowDockAsDocument,
        DockingWindowMoveNextTabGroup,
        DockingWindowMovePreviousTabGroup,
        DockingWindowOptions,
        DockingWindowMoveIntoNextTabGroup,
        DockingWindowMoveIntoPreviousTabGroup,
        DockingWindowStackShowList
    }

    public static class SR
    {
        private static readonly Dictionary<string, string> customStrings = new Dictionary<string, string>();

        public static void SetCustomString(string name, string value)
        {
            customStrings[name] = value;
        }

        /// <summary>The custom text set for the name, else the name itself.</summary>
        public static string GetString(SRName name)
        {
            return customStrings.TryGetValue(name.ToString(), out var value) ? value : name.ToString();
        }
    }
}
