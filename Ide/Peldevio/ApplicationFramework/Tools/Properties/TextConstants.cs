namespace Peldevio.ApplicationFramework.Tools.Properties
{
    /// <summary>
    /// Constants of the text import/export modules.
    /// </summary>
    public static class TextConstants
    {
        /// <summary>
        /// The text file module's file type, separator and placeholders. The file type, filter, template
        /// extension and separator are those ImportExportModuleBase holds for text files.
        /// </summary>
        public static class InformationModelConstants
        {
            public const string TextFileExtension = "txt";
            public const string TextFileDialogFilter = "Text Files (*.txt)|*.txt";
            public const string TextTemplateExportModuleFileExtension = "itt";
            public const string TextSeparator = ",";

            /// <summary>
            /// No text for the empty array cell stands in the repository: each holds its own name.
            /// </summary>
            public const string EmptyArrayPlaceholder = nameof(EmptyArrayPlaceholder);
            public const string EmptyArray = nameof(EmptyArray);

            /// <summary>
            /// The header line with URIs: the joined property list as it is.
            /// </summary>
            public const string HeaderWithUrisPlaceholder = "{0}";
        }
    }
}
