namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
    /// <summary>
    /// Literal strings the help generator compares, splits and writes. Where no code shows a
    /// value, the value is the member's own name.
    /// </summary>
    internal static class LiteralStrings
    {
        public const string AddCode = "AddCode";
        public const string AddStartCode = "AddStartCode";
        public const string Ae = "Ae";
        public const string Ä = "Ä";
        public const string CarriageReturn = "CarriageReturn";
        public const string Code = "Code";
        public const string Comment = "Comment";
        public const string Css1 = "Css1";
        public const string EmptyString = "EmptyString";
        public const string EndInclude = "EndInclude";
        public const string HelpSlash = "HelpSlash";
        public const string ImageTarget = "ImageTarget";
        public const string ImgSlash = "ImgSlash";
        public const string Include = "Include";
        public const string InsufficientIncludeArguments = "InsufficientIncludeArguments";
        public const string LineFeed = "LineFeed";
        public const string Literal = "Literal";
        public const string MarkCode = "MarkCode";
        public const string Not = "Not";
        public const string Spaces = "Spaces";
        public const string SpecialStart = "SpecialStart";
        public const string SrcEnd = "SrcEnd";
        public const string SrcStart = "SrcStart";
        public const string Umlaut = "Umlaut";
        public const string UnknownExpression = "UnknownExpression";
    }

    /// <summary>
    /// Tags and formats the file cleaner looks for. Where no code shows a value, the value is the
    /// member's own name.
    /// </summary>
    internal static class XmlTagBook
    {
        public const string CLEANER_TAG_BODY = "CLEANER_TAG_BODY";
        public const string CLEANER_TAG_HTML = "CLEANER_TAG_HTML";
        public const string CLEANER_TAG_KEEP_END_FORMAT = "CLEANER_TAG_KEEP_END_FORMAT";
        public const string CLEANER_TAG_KEEP_START_FORMAT = "CLEANER_TAG_KEEP_START_FORMAT";
        public const string EMPTY_PARAGRAPH_TAG = "EMPTY_PARAGRAPH_TAG";
        public const string KEYWORD_KEY_PREFIX = "KEYWORD_KEY_PREFIX";
        public const string NAMED_ANCHOR_REPLACE_FORMAT = "NAMED_ANCHOR_REPLACE_FORMAT";
    }

    /// <summary>
    /// Message formats of the help generator.
    /// </summary>
    internal static class HelpGeneratorStringTable
    {
        public const string DIAGNOSTIC_FileNotFound = "DIAGNOSTIC_FileNotFound";
    }

    /// <summary>
    /// File keys of the shared help sources the HTML writer reads.
    /// </summary>
    internal static class SharedResource
    {
        public const string BrandHelpPathKey = "BrandHelpPathKey";
        public const string BrandingPropertiesFile = "BrandingPropertiesFile";
        public const string GettingStartedModule = "GettingStartedModule";
        public const string LayoutFile = "LayoutFile";
    }
}
