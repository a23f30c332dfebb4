namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The screen names the block container reads and gives. The screen's name is read under the
    /// name the graphic block converter reads it by; no code shows the others, so each stands as
    /// its own member name.
    /// </summary>
    internal static class MessageIds
    {
        public const string ScreenName = "name";
        public const string EmptyScreenDefaultName = "EmptyScreenDefaultName";
        public const string RootScreen = "RootScreen";
    }
}
