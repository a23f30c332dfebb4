namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// The extension of a screen's view file the screen import reads the screen size from; no code
    /// shows it, so it holds its own name.
    /// </summary>
    internal static class FileExtensions
    {
        public const string View = nameof(View);
    }

    /// <summary>
    /// The screen element's names in a screen's view file: the size is the XAML Width and Height the
    /// screen writes; no code shows the element's type attribute or its screen value, so those hold
    /// their own names.
    /// </summary>
    internal static class ParidNames
    {
        public const string PeldevioElement = nameof(PeldevioElement);
        public const string Screen = nameof(Screen);
        public const string HeightAttribute = "Height";
        public const string WidthAttribute = "Width";
    }
}
