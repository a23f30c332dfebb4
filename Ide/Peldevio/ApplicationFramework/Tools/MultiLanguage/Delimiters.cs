namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// Enumaration for column delimiters for import/export multi language.
    /// </summary>
    public enum Delimiters
    {
        /// <summary>
        /// The "," delimiter.
        /// </summary>
        Comma,
        /// <summary>
        /// The ";" delimiter.
        /// </summary>
        SemiColon,
        /// <summary>
        /// The " " delimiter.
        /// </summary>
        Space,
        /// <summary>
        /// The tab delimiter.
        /// </summary>
        Tab,
        /// <summary>
        /// The "|" delimiter.
        /// </summary>
        Pipe = 4
    }
}
