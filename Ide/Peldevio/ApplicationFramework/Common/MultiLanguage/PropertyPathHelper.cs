namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    /// <summary>
    /// Property paths used by the multi language bindings.
    /// </summary>
    internal static class PropertyPathHelper
    {
        /// <summary>
        /// Data member of a resource item that a Windows Forms design-time binding shows as the control's text (the current language's value).
        /// </summary>
        public const string ConverterResourceItemToString = "CurrentValue";
    }
}
