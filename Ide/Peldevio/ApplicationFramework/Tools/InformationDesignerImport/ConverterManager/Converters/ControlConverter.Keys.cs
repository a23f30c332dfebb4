using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The value names a control of the older designer's project is read with, and the lookup of
    /// its font. Where <see cref="ConverterTagConstants"/> reads the same value its name is used; no
    /// code in the repository shows the others, so each stands for its own member name.
    /// </summary>
    public abstract partial class ControlConverter
    {
        protected const string DisabledForOperatorInputKey = "DisabledForOperatorInputKey";
        protected const string LocksKey = "LocksKey";
        protected const string PositionKeyX = ConverterTagConstants.GeneralX;
        protected const string PositionKeyY = ConverterTagConstants.GeneralY;
        protected const string TextAlignMentKey = "TextAlignMentKey";
        protected const string FontKey = ConverterTagConstants.GeneralFont;
        protected const string FontColorKey = "FontColorKey";

        /// <summary>
        /// The property of a text item its multi-language texts are kept for.
        /// </summary>
        protected const string DescriptionTextKey = nameof(ITextItem.Text);

        /// <summary>
        /// Splits the font value into the font id and the size part; the older designer's files
        /// hold several fields in one value this way (the file parser keeps the ';').
        /// </summary>
        protected const char FontDelimiter = ';';

        /// <summary>
        /// Splits the size part of the font value into its two numbers.
        /// </summary>
        protected const char FontColorDelimiter = ',';

        protected const string FontTypeE1 = "FontTypeE1";
        protected const string FontTypeE2 = "FontTypeE2";
        protected const string FontTypeE3 = "FontTypeE3";
        protected const string FontTypeGothic = "FontTypeGothic";
        protected const string FontTypeDefault = "FontTypeDefault";
        protected const string FontTypeLarge = "FontTypeLarge";

        /// <summary>
        /// The control's default font, set to the library font its font value names, with the size
        /// mapped for the new terminal. Null when the font id is not in the library or the
        /// control has no font appearance.
        /// </summary>
        protected IFontInfo FindFont(UIElement control)
        {
            var fontId = GetValue(FontKey, false).Split(FontDelimiter)[0];
            if (!ConverterManager.ConverterRepository.FontLibrary.TryGetValue(fontId, out var fontHolder))
            {
                return null;
            }

            var appearanceService = control.GetServiceSafe<IAppearanceAdapterService>();
            if (appearanceService == null || !appearanceService.HasFontAppearance(control))
            {
                return null;
            }

            var fontInfo = appearanceService.GetAppearanceAdapter(control).DefaultFontInfo;
            fontInfo.Font = new FontFamily(fontHolder.FontType);
            fontInfo.FontSize = FontSize(fontHolder);
            fontInfo.Bold = fontHolder.Bold || BoldCompensationForOldESeriesFont;
            fontInfo.Italic = fontHolder.Italic;
            fontInfo.Underline = fontHolder.Underline;
            return fontInfo;
        }
    }
}
