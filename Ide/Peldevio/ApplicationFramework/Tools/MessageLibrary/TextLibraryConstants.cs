using Peldevio.ApplicationFramework.Common.Constants;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
    /// <summary>
    /// The text library's project item name and the labels of its cross reference details.
    /// </summary>
    internal static class TextLibraryConstants
    {
        /// <summary>
        /// The text library's project item name, the name the text library is instantiated under.
        /// </summary>
        public const string TextLibraryNameString = ApplicationConstantsCF.MessageLibraryReferenceName;

        // No code shows the labels' texts; the members' own names stand.
        public const string GroupCountLabelString = "GroupCountLabelString";

        public const string TotalCountLabelString = "TotalCountLabelString";
    }
}
