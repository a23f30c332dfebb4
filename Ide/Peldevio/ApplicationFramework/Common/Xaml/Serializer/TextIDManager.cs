namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    /// <summary>
    /// The XAML prefix a text ID's markup extension is written with; no other code shows its
    /// value, so it stands as the member is named.
    /// </summary>
    public static class TextIDManager
    {
        public const string XamlPrefix = nameof(XamlPrefix);
    }
}
