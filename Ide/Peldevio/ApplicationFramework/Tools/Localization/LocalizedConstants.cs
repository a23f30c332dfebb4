namespace Peldevio.ApplicationFramework.Tools.Localization
{
    /// <summary>
    /// The names a message item's text is looked up under as a text entry; no other code shows
    /// them, so they stand as the members are named.
    /// </summary>
    internal static class LocalizedConstants
    {
        public const string NameString = nameof(NameString);

        public const string MessageItemMessageString = nameof(MessageItemMessageString);
    }
}
