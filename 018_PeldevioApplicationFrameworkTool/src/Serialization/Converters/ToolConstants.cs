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
    }
}
