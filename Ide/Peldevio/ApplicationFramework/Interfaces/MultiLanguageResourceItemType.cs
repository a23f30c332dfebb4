namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Which texts a language export or import handles.
    /// </summary>
    public enum MultiLanguageResourceItemType
    {
        ProjectText,
        SystemText,
        TextID,

        // The names the language designer gives the same texts (its labels are the project's texts,
        // its messages the system texts).
        LanguageDesignerLabels = ProjectText,
        LanguageDesignerMessages = SystemText
    }
}
