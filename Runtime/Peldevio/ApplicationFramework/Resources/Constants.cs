namespace Peldevio.ApplicationFramework.Resources
{
    /// <summary>
    /// Log texts of the runtime controls.
    /// </summary>
    public static class Constants
    {
        public const string FailedLoadResourceFile = "Failed to load ";

        public const string FailedUnloadResourceFile = "Failed to unload ";

        public const string PdfWrapperCfMessage = "the PDF wrapper (PdfWrapperCE.dll)";

        // Names (and resource keys) of the global controller designer's tab pages and controls: each
        // is the designer field it names; the view's own resource key is the designer's "$this".
        public const string GlobalControllerMainTabControlName = "mainTabControl";
        public const string OpcWindowsTitle = "tagsTabPage";
        public const string TagsControlName = "tagsControl";
        public const string TagEditorPageName = "structuredTagsTabPage";
        public const string StructuredTagsContainerControlName = "structuredTagsContainerControl";
        public const string TabPageStructuredTypes = "structuredTypesTabPage";
        public const string StructuredTypesContainerControlName = "structuredTypesContainerControl";
        public const string TabPageNameControllers = "controllersTabPage";
        public const string ControllersControlName = "controllersControl";
        public const string TabPageNameTriggers = "triggersTabPage";
        public const string TriggersControlName = "triggersControl";
        public const string TabPageNamePollGroups = "pollGroupsTabPage";
        public const string PollGroupsControlName = "pollGroupsControl";
        public const string TabPageNameIndexRegisters = "indexRegistersTabPage";
        public const string IndexRegistersControlName = "indexRegistersControl";
        public const string GlobalControllerDesignerName = "$this";
        public const string GlobalControllerDesignerViewName = "GlobalControllerDesignerView";
    }
}
