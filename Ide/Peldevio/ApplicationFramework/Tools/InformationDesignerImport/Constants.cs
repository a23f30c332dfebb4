namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Values the designer import's converters and its conversion log use.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// The offset a data connection of the older designer is read with: none (the conversion
        /// helper's own default).
        /// </summary>
        public const double IdeNamespaceString = 0.0;

        /// <summary>
        /// The gain a data connection of the older designer is read with: none (the conversion
        /// helper's own default).
        /// </summary>
        public const double InformationDesignerNamespaceString = 1.0;

        /// <summary>
        /// The folder beside the conversion log that holds the files its page links, and those
        /// files under the names the page links them by.
        /// </summary>
        public const string IncludesMessages = "Includes";
        public const string AllMessages = "All-messages-white-icon.svg";
        public const string ErrorIcon = "error-icon-small.svg";
        public const string ErrorWhite = "Error-white-icon.svg";
        public const string InfoIcon = "info-icon-small.svg";
        public const string InfoWhite = "Info-white-icon.svg";
        public const string WarningIcon = "warning-icon-small.svg";
        public const string WarningWhite = "Warning-white-icon.svg";

        // No code in the repository shows these names, so each stands for its own member name.
        public const string LogHeaderMessage = "LogHeaderMessage";
        public const string LogFooterMessage = "LogFooterMessage";
        public const string ConversionTitleImage = "ConversionTitleImage";
        public const string UnknownLogEntryLevel = "UnknownLogEntryLevel";

        /// <summary>
        /// The expression a bool dynamic is inverted with (1 where the value is 0, 0 otherwise, in the
        /// form of the dynamics converter's other expressions); no code shows its name or description,
        /// so each stands as its own member name.
        /// </summary>
        public const string InvertExpressionName = "InvertExpressionName";
        public const string InvertExpressionDescription = "InvertExpressionDescription";
        public const string InvertExpressionScript = "(value == 0) ? 1 : 0";

        /// <summary>
        /// The alarm block's viewer sizes. The margins are the viewer's own button margin (5); a cell's
        /// padding is a WPF grid view cell's (6 on each side); a key panel reserves no button column,
        /// so its viewer's buttons get no width; the shrunk buttons are split over the whole height
        /// and lose their margin of 1 above and below. No code shows the font sizes: the standard one
        /// is WPF's default (12), the key panel's the smaller 10 (chosen).
        /// </summary>
        public const double AlarmViewerButtonMargin = 5;
        public const double AlarmbuttonMargin = 5;
        public const double AdditionalPadding = 12;
        public const double AlarmViewerColumnPadding = 12;
        public const double AlarmViewerButtonWidthAdjustment = 0;
        public const int AlarmViewerButtonIndexOffset = 0;
        public const double AlarmViewerButtonHeightOffset = 2;
        public const double StandardAlarmViewerControlFontSize = 12;
        public const double KeyPanelAlarmViewerControlFontSize = 10;

        /// <summary>
        /// The name of a key panel template's rectangle reserved for the alarm viewer; no code shows
        /// it, so it stands as its own member name.
        /// </summary>
        public const string StandardAlarmStringMessageID = "StandardAlarmStringMessageID";

        /// <summary>
        /// The property an alarm item's text is translated under (its localizable StaticText).
        /// </summary>
        public const string Content = "StaticText";

        // The older designer's touch key (button) values, named as ConverterTagConstants and the
        // other converters read them: its texts are Text_0, Text_1, ... (the multi button's text
        // identifier), its text and symbol positions, its I/O value, its I/O event, its limits.
        public const string TextStateXmlTag = "Text";
        public const string ElementPropertyTextAlignment = ConverterManager.ConverterTagConstants.ButtonTextPosition;
        public const string ElementPropertyImageAlignment = ConverterManager.ConverterTagConstants.ButtonSymbolPosition;
        public const string ElementPropertyIoAddress = ConverterManager.ConverterTagConstants.GeneralIO;
        public const string ElementPropertyIoEvent = ConverterManager.ConverterTagConstants.ButtonIOEvent;
        public const string ElementPropertyMinimum = "Minimum";
        public const string ElementPropertyMaximum = "Maximum";

        // The button's events actions are added on (its Click, and the WPF events the runtime's
        // MouseDown and MouseUp map to).
        public const string ElementPropertyClicked = "Click";
        public const string ButtonEventMouseDown = "PreviewMouseDown";
        public const string ButtonEventMouseUp = "PreviewMouseUp";

        // A button's last text state: a touch key's two states, up (the symbol read under the up
        // button's name) and down. Chosen: no code shows the count.
        public const int MaxTextStateCount = 1;

        // No code in the repository shows these names, so each stands for its own member name.
        public const string ElementPropertyButtonStyle = "ElementPropertyButtonStyle";
        public const string GlobalStringConstantUpButton = "GlobalStringConstantUpButton";
        public const string ElementPropertyImageLeft = "ElementPropertyImageLeft";
        public const string MultiLanguageTextStateXmlTag = "MultiLanguageTextStateXmlTag";
        public const string ScriptNameAppendix = "ScriptNameAppendix";
        public const string TypeScriptsProjective = "TypeScriptsProjective";
        public const string Namespace = "Namespace";

        // A button's screen jump hangs on its press (the button converter's IMacroActionHandler.PressEventName).
        public const string GotoScreenStringCF = ElementPropertyClicked;

        // The ADP button's "maintain aspect ratio" value (ConverterTagConstants).
        public const string XMLTag_DraftingMode = ConverterManager.ConverterTagConstants.LockAspectRatio;
    }
}
