namespace Peldevio.ApplicationFramework.Tools.AnimatedGif
{
    /// <summary>
    /// The animated GIF widget's designer view model; only the item name its cross reference metadata
    /// is filed under is used (the validator picks those items by it).
    /// </summary>
    internal static class AnimatedGifWidgetDesignerViewModel
    {
        public const string DesignerItemName = "DesignerItemName";
    }
}
