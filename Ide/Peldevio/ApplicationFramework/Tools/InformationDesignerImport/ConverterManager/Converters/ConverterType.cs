namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Names of the older designer's screen (graphic block) elements the block container reads.
    /// The screens are the elements the two screen converters are registered for (GraphicBlock,
    /// and ADPPopupScreen, which derives from it); the block number is read under the name the
    /// graphic block converter reads it by. No code shows the others, so each stands as its own
    /// member name.
    /// </summary>
    internal static class ConverterType
    {
        public const string ScreenNumber = "blockNumber";
        public const string SubstituteRtfToStaticText = "GraphicBlock";
        public const string SkipConvert = "ADPPopupScreen";
        public const string DataLibarayUsed = "DataLibarayUsed";
        public const string ScriptSheetsUsed = "ScriptSheetsUsed";
        public const string MainScreen = "MainScreen";
    }
}
