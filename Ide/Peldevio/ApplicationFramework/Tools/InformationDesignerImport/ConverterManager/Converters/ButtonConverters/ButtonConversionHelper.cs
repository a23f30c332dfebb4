/*
 * Builds parts of imported buttons and of the code generated for them. The two static alignment
 * methods turn an older designer position value into WPF vertical and horizontal alignment.
 * CreateEditMethod fills a source template for a Click handler that calls Edit() on a numeric
 * field. ConvertImagePosition reads the import's scale factors and, when ShouldUseStretch allows,
 * passes them to AdjustContentSize. That method turns on Stretch and resizes the image. Both
 * services are resolved lazily and read only when ConvertImagePosition runs.
 */
using System.Windows;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.ButtonConverters
{
    internal class ButtonConversionHelper
    {
        /// <summary>
        /// Text of the two closing braces that end a generated class and its namespace, with CRLF
        /// line breaks and four-space indentation.
        /// </summary>
        public const string ClassAndNamespaceEnd = "    }\r\n}";
        public const string NumericNamePrefix = "Inputs_Analog_Numeric_";
        /// <summary>
        /// Tokens that mark where EditMethodTemplate takes the button and numeric variable names.
        /// </summary>
        private const string ButtonNamePlaceholder = "INPUTS_ANALOG_BUTTON_NAME";
        private const string NumericNamePlaceholder = "INPUTS_ANALOG_NUMERIC_NAME";

        /// <summary>
        /// C# source of a Click handler named after the button, whose body calls Edit() on the
        /// numeric field.
        /// </summary>
        private const string EditMethodTemplate = "\r\n        void INPUTS_ANALOG_BUTTON_NAME_Click(System.Object sender, System.EventArgs e)\r\n\t    {\r\n    \t    this.INPUTS_ANALOG_NUMERIC_NAME.Edit();\r\n\t    }\r\n";

        private readonly ILazy<IInformationDesignerImportSettingsService> settings;
        private readonly ILazy<IInformationDesignerImportService> importService;

        /// <summary>
        /// Resolves both services from the service container as lazy references, so neither is
        /// created until first read.
        /// </summary>
        public ButtonConversionHelper() :
            this(ServiceContainerCF.GetServiceLazy<IInformationDesignerImportSettingsService>(), ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>())
        {
        }

        public ButtonConversionHelper(ILazy<IInformationDesignerImportSettingsService> settings, ILazy<IInformationDesignerImportService> importService)
        {
            this.settings = settings;
            this.importService = importService;
        }

        /// <summary>
        /// Shifts the enum value down by one before the switch, so values 1–3 give Top, 4–7 Center
        /// and 8–10 Bottom. Any other value, including 0, falls back to Center. For example, value
        /// 5 becomes case 4, which gives Center.
        /// </summary>
        public static VerticalAlignment GetVerticalAlignment(InformationDesignerElementPosition textAlignment)
        {
            switch ((int)textAlignment - 1)
            {
                case 0:
                case 1:
                case 2:
                    return VerticalAlignment.Top;
                case 3:
                case 4:
                case 5:
                case 6:
                    return VerticalAlignment.Center;
                case 7:
                case 8:
                case 9:
                    return VerticalAlignment.Bottom;
                default:
                    return VerticalAlignment.Center;
            }
        }

        /// <summary>
        /// Uses the same shift by one, so values 1, 4 and 8 give Left; 2, 5, 6 and 9 give Center;
        /// and 3, 7 and 10 give Right. Anything else gives Center. For example, value 7 becomes
        /// case 6, which gives Right.
        /// </summary>
        public static HorizontalAlignment GetHorizontalAlignment(InformationDesignerElementPosition textAlignment)
        {
            switch ((int)textAlignment - 1)
            {
                case 0:
                case 3:
                case 7:
                    return HorizontalAlignment.Left;
                case 1:
                case 4:
                case 5:
                case 8:
                    return HorizontalAlignment.Center;
                case 2:
                case 6:
                case 9:
                    return HorizontalAlignment.Right;
                default:
                    return HorizontalAlignment.Center;
            }
        }

        /// <summary>
        /// Replace swaps every occurrence of each token. For "btn1" and "num1" the result is a
        /// btn1_Click method whose body is this.num1.Edit();.
        /// </summary>
        public static string CreateEditMethod(string buttonVariableName, string numericVariableName)
        {
            return EditMethodTemplate.Replace("INPUTS_ANALOG_BUTTON_NAME", buttonVariableName).Replace("INPUTS_ANALOG_NUMERIC_NAME", numericVariableName);
        }

        /// <summary>
        /// Returns true only when all of these hold: the alignment is not UpperLeft, the
        /// ResizeContentToNewTerminal setting is on, the scale is not exactly (1, 1), and the
        /// symbol width and height are both numbers of at least 1.
        /// </summary>
        private bool ShouldUseStretch(ISymbol symbol, InformationDesignerElementPosition textAlignment, Point originalSize)
        {
            if (textAlignment != InformationDesignerElementPosition.UpperLeft && settings.Value.ResizeContentToNewTerminal && !originalSize.Equals(new Point(1, 1)) && !double.IsNaN(symbol.SymbolWidth) && !double.IsNaN(symbol.SymbolHeight) && symbol.SymbolWidth >= 1)
            {
                return symbol.SymbolHeight >= 1;
            }

            return false;
        }

        /// <summary>
        /// Turns on Stretch in every case, but scales each image dimension only when that axis
        /// factor is not 1 and the symbol dimension is valid. For example, with width 40 and scale
        /// (1.5, 1), ImageWidth becomes 60 and ImageHeight is left unchanged.
        /// </summary>
        private static void AdjustContentSize(IMultiSymbolButton symbol, Point originalSize)
        {
            symbol.Stretch = true;

            if (!originalSize.X.Equals(1) && !double.IsNaN(symbol.SymbolWidth) && symbol.SymbolWidth >= 1)
            {
                symbol.ImageWidth = symbol.SymbolWidth * originalSize.X;
            }

            if (!originalSize.Y.Equals(1) && !double.IsNaN(symbol.SymbolHeight) && symbol.SymbolHeight >= 1)
            {
                symbol.ImageHeight = symbol.SymbolHeight * originalSize.Y;
            }
        }

        /// <summary>
        /// The image goes to the left when the older designer put it left of the text; a positioned
        /// image of a project scaled to the new terminal is stretched to its symbol's size times the
        /// import's scale.
        /// </summary>
        public void ConvertImagePosition(Peldevio.ApplicationFramework.Controls.Button button, bool imageLeft, InformationDesignerElementPosition imagePosition)
        {
            // When imageLeft is false, the image's horizontal alignment is left untouched.
            if (imageLeft)
            {
                button.ImageHorizontalAlignment = HorizontalAlignment.Left;
            }

            var scale = new Point(importService.Value.ScaleFactorX, importService.Value.ScaleFactorY);
            // The button is passed both as an ISymbol and as an IMultiSymbolButton, so Button must
            // implement both interfaces.
            if (ShouldUseStretch(button, imagePosition, scale))
            {
                AdjustContentSize(button, scale);
            }
        }
    }
}
