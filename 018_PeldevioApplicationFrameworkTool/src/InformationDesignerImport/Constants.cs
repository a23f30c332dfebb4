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
    }
}
