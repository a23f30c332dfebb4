namespace Peldevio.ApplicationFramework.Common.Globalization
{
    /// <summary>
    /// Texts of the tag log and checks.
    /// </summary>
    public static class StringLiterals
    {
        public const string IncorrectNumberOfItems = "The number of keys differs from the number of values.";

        public const string UnexpectedFormatException = "The value could not be converted to {0}.";

        public const string ItemFailedToConnectBecauseControllerNotFound = "Data item {0} was not found in controller {1}; tag {2} is not connected to it.";

        public const string DuplicateEntryFoundInTags = "A duplicate entry was found in the tags.";

        /// <summary>
        /// The culture names and other culture-independent texts are formatted with.
        /// </summary>
        public static readonly System.Globalization.CultureInfo DefaultCultureInfo = System.Globalization.CultureInfo.InvariantCulture;
    }
}
