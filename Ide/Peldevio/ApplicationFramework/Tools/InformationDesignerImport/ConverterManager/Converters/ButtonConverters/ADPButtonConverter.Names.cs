namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.ButtonConverters
{
    public partial class ADPButtonConverter
    {
        // The ADP button's type element, and its image stretch value (ConverterTagConstants).
        private const string PROPERTY_TYPE = ConverterTagConstants.ButtonType;
        private const string PROPERTY_STRETCHPICTURE = ConverterTagConstants.ImageStretch;

        // The button property the language image's index binds to: the value its text interval
        // mapper maps.
        private const string DefaultTextId = "TextValue";

        // No code in the repository shows these names, so each stands for its own member name.
        private const string PROPERTY_IMAGE_ID = "PROPERTY_IMAGE_ID";
        private const string PROPERTY_SYMBOLTEXT_MAP = "PROPERTY_SYMBOLTEXT_MAP";
        private const string PROPERTY_PICTURE = "PROPERTY_PICTURE";
        private const string PROPERTY_IMAGESYMBOL = "PROPERTY_IMAGESYMBOL";

        /// <summary>
        /// The ADP button types the converter handles apart: the multi button (whose action is not
        /// converted) and the multi indicator (shown, not pressed), as ConverterTagConstants names them.
        /// </summary>
        private static class Window
        {
            public static class ShowWindow
            {
                public const string WakeAndSleepWindowDisplay = ConverterTagConstants.ADPMultiButtonType;
            }
        }

        private static class DataTypeConstraint
        {
            public const string BitButton = ConverterTagConstants.ADPMultiIndicatorType;
        }

        /// <summary>
        /// Names of the ADP button's numbered values (a name and an index, as its texts are Text_0,
        /// Text_1, ...) and of its image margins (ConverterTagConstants' ImageMarginLeft, ...).
        /// </summary>
        private static class MacroDefinitionConstants
        {
            public const string LanguageImageFieldNameFormat = "{0}_{1}";
            public const string ZoneFieldNameFormat = "{0}_{1}";
            public const string PictureRectangleFormat = "ImageMargin{0}";
            public const string LeftFieldName = "Left";
            public const string TopFieldName = "Top";
            public const string RightFieldName = "Right";
            public const string BottomFieldName = "Bottom";

            // No code shows this name: its own name, numbered as the others.
            public const string TransparencyColorFieldNameFormat = "TransparencyColorFieldName_{0}";
        }

        private static class MessageTexts
        {
            // No code shows this name: its own name, numbered by the image's language index.
            public const string MultiLanguageImageIdFormat = "MultiLanguageImageId_{0}";
        }
    }
}
