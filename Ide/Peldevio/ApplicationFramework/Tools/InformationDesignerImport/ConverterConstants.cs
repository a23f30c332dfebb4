namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Names and patterns the key field, macro and alarm text converters create.
    /// No code in the repository shows these values, so each stands for its own member name.
    /// </summary>
    internal static class ConverterConstants
    {
        public const string TemplateLedName = "TemplateLedName";
        public const string MultiLanguageScreenFolderName = "MultiLanguageScreenFolderName";
        public const string DynamicTextPlaceholder = "DynamicTextPlaceholder";

        public const string ChangeDisplayLanguageActionUuid = "ChangeDisplayLanguageActionUuid";
        public const string CancelActionUuid = "CancelActionUuid";
        public const string MoveOperatorActionUuid = "MoveOperatorActionUuid";
        public const string ScreenshotActionUuid = "ScreenshotActionUuid";
        public const string StartReportPrintActionUuid = "StartReportPrintActionUuid";
        public const string StartMacroActionUuid = "StartMacroActionUuid";
        public const string PrintAlarmMessageActionUuid = "PrintAlarmMessageActionUuid";
        public const string SetBitActionUuid = "SetBitActionUuid";
        public const string ResetBitActionUuid = "ResetBitActionUuid";
        public const string ToggleBitActionUuid = "ToggleBitActionUuid";
        public const string CopyVariableValueActionUuid = "CopyVariableValueActionUuid";
        public const string DecreaseVariableValueActionUuid = "DecreaseVariableValueActionUuid";
        public const string IncreaseVariableValueActionUuid = "IncreaseVariableValueActionUuid";
        public const string ChangeDisplayActionUuid = "ChangeDisplayActionUuid";
    }
}
