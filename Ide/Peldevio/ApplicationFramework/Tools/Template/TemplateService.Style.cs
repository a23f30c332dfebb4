namespace Peldevio.ApplicationFramework.Tools.Template
{
    using System.IO;
    using System.Windows;
    using System.Windows.Markup;

    /// <summary>
    /// Writing the styles of saved variations and templates.
    /// </summary>
    public partial class TemplateService
    {
        /// <summary>
        /// The ending of a saved style file (variations and the shared template); no code shows
        /// its value, so it stands as its own name.
        /// </summary>
        internal const string TemplateStyleExtension = "TemplateStyleExtension";

        /// <summary>
        /// Writes the style as XAML to the path, creating its folder first.
        /// </summary>
        private void SaveStyle(Style style, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, XamlWriter.Save(style));
        }
    }
}
