namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    /// <summary>
    /// The namespace prefixes the script repository sorts members by (the IDE's own, the UI's, the
    /// base library's, and those whose properties are browsable by default or excluded from the full
    /// user options editor). No code names their values, so each stands as its own name.
    /// </summary>
    internal static class ApplicationTypes
    {
        public const string CCIDENamespace = "CCIDENamespace";
        public const string UINamespace = "UINamespace";
        public const string BaseNamespace = "BaseNamespace";
        public const string PropertyEditorBrowsableDefault = "PropertyEditorBrowsableDefault";
        public const string ExcludeHasFullUserOptionsEditor = "ExcludeHasFullUserOptionsEditor";
    }
}
