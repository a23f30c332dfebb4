namespace Peldevio.ApplicationFramework.Tools.UndoManager
{
    /// <summary>
    /// The undo engine's message lookup. No localized table is held here, so a key is handed back as given.
    /// </summary>
    public class PeldevioResourceManager
    {
        public static PeldevioResourceManager Instance { get; } = new PeldevioResourceManager();

        public string GetLocalizedString(string key) => key;
    }

    /// <summary>
    /// The undo stack's messages. No resolver is held here, so each message is its own name.
    /// </summary>
    internal static class SR
    {
        internal static string MaxSizeShouldBePositive => nameof(MaxSizeShouldBePositive);
    }
}
