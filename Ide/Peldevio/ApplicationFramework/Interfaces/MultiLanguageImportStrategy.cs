namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// How imported translations are matched to the existing texts.
    /// </summary>
    public enum MultiLanguageImportStrategy
    {
        /// <summary>
        /// By key; matching texts are overwritten.
        /// </summary>
        ApplyKeys,

        /// <summary>
        /// By reference text.
        /// </summary>
        ApplyReferenceText,

        // The names the language designer's import dialog gives the same strategies (text IDs are
        // imported by key, overriding; system texts by reference text, filling).
        OverrideExisting = ApplyKeys,
        FillingEmpty = ApplyReferenceText
    }
}
