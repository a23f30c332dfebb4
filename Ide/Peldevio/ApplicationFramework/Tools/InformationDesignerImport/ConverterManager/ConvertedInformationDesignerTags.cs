namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Element names of the older designer's project that the converter manager treats apart.
    /// </summary>
    internal static class ConvertedInformationDesignerTags
    {
        /// <summary>
        /// A group, the element <see cref="Converters.GroupConverter"/> converts.
        /// </summary>
        public const string XML_TAG_GROUP = ConverterTagConstants.Group;

        // No code in the repository shows these two names, so each stands for its own member name.
        public const string XML_TAG_ACTION = "XML_TAG_ACTION";

        public const string SB_ELEM_STATUS_BAR = "SB_ELEM_STATUS_BAR";
    }
}
