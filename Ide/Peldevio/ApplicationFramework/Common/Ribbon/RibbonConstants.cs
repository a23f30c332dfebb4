#region Using Directives

#endregion

namespace Peldevio.ApplicationFramework.Common.Ribbon
{
    /// <summary>
    /// These are const values baked into callers at compile time. Tab names mix plain words and
    /// "m_" identifiers, so keep each value exactly as written. Renaming a value without rebuilding
    /// dependent assemblies leaves them using the old string. Two different values must never
    /// become equal.
    /// </summary>
    public static class RibbonConstants
    {
        /// <summary>
        /// This is the new name for the Ribbon tab created for the contextual group. The original name for 
        /// this concept was Window Design Features. The use of such an enigmatic name is questionable 
        /// especially once the contextual design feature tab becomes shared between Window Design Features and 
        /// Text Management. 
        /// </summary>
        public const string RibbonContextualPropertiesGroupName = "Properties";

        //Tab that contains Vo Menu
        public const string RibbonTabNameActions = "Actions";

        //Tab that contains Recent Projects
        public const string RibbonTabNameGeneral = "General";

        //Tab that contains Library
        public const string RibbonTabNameHome = "m_HomeTab";

        //Tab that contains Localization
        public const string RibbonTabNameSystem = "m_ProjectTab";

        //Tab that contains Localization
        public const string RibbonTabNameProject = "m_SystemTab";

        //Tab that contains Insert
        public const string RibbonTabNameInsert = "m_InsertTab";

        //Tab that contains View
        public const string RibbonTabNameView = "m_ViewTab";


        //Tab that contains Dynamics
        public const string RibbonTabNameDynamics = "m_DynamicsTab";
    }
}
