namespace Peldevio.ApplicationFramework.Common.Collections
{
    /// <summary>
    /// Messages the typed collections report in argument exceptions.
    /// </summary>
    internal static class Resources
    {
        public const string NotOfTypeException = "The type is not of type {0}.";
    }
}
