#region Using Directives

#endregion

namespace Peldevio.ApplicationFramework.Common.Regions
{
    /// <summary>
    /// These strings are public const, so each value is compiled into every assembly that uses it.
    /// Changing one means rebuilding all callers, or old and new names stop matching. Each value
    /// follows the pattern "Ribbon.&lt;Tab or Group&gt;.&lt;Region&gt;".
    /// </summary>
    public static class RegionNameConstants
    {
        public const string RibbonHomeTabExtendedRibbonGroup = "Ribbon.HomeTab.ExtendedRibbonGroup";
        public const string RibbonProjectTabExtendedRibbonGroup = "Ribbon.ProjectTab.ExtendedRibbonGroup";
        public const string RibbonInsertTabExtendedRibbonGroup = "Ribbon.InsertTab.ExtendedRibbonGroup";
        public const string RibbonViewTabExtendedRibbonGroup = "Ribbon.ViewTab.ExtendedRibbonGroup";
        public const string RibbonDynamicsTabExtendedRibbonGroup = "Ribbon.DynamicsTab.ExtendedRibbonGroup";

        /// <summary>
        /// The System tab group is kept apart from the other tab groups. Keep it unique like the
        /// rest, since equal strings would name the same region.
        /// </summary>
        public const string RibbonSystemTabExtendedRibbonGroup = "Ribbon.SystemTab.ExtendedRibbonGroup";

        //The extended region found on the project button backstage
        public const string RibbonProjectGroupExtendedRegion = "Ribbon.ProjectGroup.ExtendedRegion";

        //Represents the Control Panel Ribbon Group on the Project 
        //tab
        public const string RibbonProjectTabServersRibbonView = "Ribbon.ProjectTab.ServersRibbonView";

        //Represents the Control Panel Ribbon Group on the System 
        //tab
        public const string RibbonSystemTabServersRibbonView = "Ribbon.SystemTab.ServersRibbonView";
    }
}
