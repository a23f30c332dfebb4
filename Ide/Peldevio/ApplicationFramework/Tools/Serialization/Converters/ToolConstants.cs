namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Names of the terminal project file's elements the converters read.
    /// </summary>
    internal static class ToolConstants
    {
        /// <summary>
        /// The project element, as the other converters read it.
        /// </summary>
        public const string ProjectElementName = "Project";

        /// <summary>
        /// The project element's attribute that holds the project name.
        /// </summary>
        public const string ProjectAttributeName = nameof(ProjectAttributeName);

        /// <summary>
        /// The namespace of the screen type (the full name XamlConverter.ScreenTypeName holds).
        /// </summary>
        public const string ScreenNamespace = "Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign";

        /// <summary>
        /// The assembly of the screen type, the tools assembly the element canvas converter names.
        /// </summary>
        public const string ScreenAssemblyName = "ToolsIde";

        /// <summary>
        /// The screen type's name.
        /// </summary>
        public const string ScreenTypeName = "Screen";
    }
}
