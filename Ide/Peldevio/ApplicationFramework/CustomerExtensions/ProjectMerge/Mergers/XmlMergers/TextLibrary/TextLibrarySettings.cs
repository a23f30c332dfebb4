/*
 * Exports the text library settings through MEF. All of its members come from XmlBasicSettings.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.TextLibrary
{
    using System.ComponentModel.Composition;

    using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;

    [Export(typeof(ITextLibrarySettings))]
    public class TextLibrarySettings : XmlBasicSettings, ITextLibrarySettings
    {
    }
}
