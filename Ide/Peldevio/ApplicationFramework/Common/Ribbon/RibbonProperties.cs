namespace Peldevio.ApplicationFramework.Common.Ribbon
{
    /// <summary>
    /// Log messages of the ribbon context providers.
    /// </summary>
    internal static class RibbonProperties
    {
        public const string ResourceDictionaryUriFormatError = "The resource dictionary URI '{0}' is not valid.";
        public const string ResourceDictionaryLoadError = "The resource dictionary '{0}' could not be loaded.";
    }
}
