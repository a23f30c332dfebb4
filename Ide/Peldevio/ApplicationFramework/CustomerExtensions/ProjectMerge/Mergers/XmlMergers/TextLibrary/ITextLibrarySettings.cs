namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.TextLibrary
{
    using XmlMergeBasic;

    /// <summary>
    /// The template and extension files of the text library, filled by its merger before its commands run.
    /// </summary>
    public interface ITextLibrarySettings : IXmlBasicSettings
    {
    }
}
