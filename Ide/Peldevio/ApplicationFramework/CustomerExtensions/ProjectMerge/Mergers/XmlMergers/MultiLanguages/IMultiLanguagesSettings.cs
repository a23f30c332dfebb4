/*
 * Holds the extension and template multi-language files, a set of extension keys and the supported
 * languages used by the multi-language merge.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages
{
    using System.Collections.Generic;
    using IO;

    public interface IMultiLanguagesSettings
    {
        XmlFileInfo ExtensionMultiLanguagesFile { get; set; }

        XmlFileInfo TemplateMultiLanguagesFile { get; set; }

        /// <summary>
        /// A HashSet holds each key only once.
        /// </summary>
        HashSet<string> ExtensionKeys { get; set; }

        IEnumerable<string> SupportedLanguages { get; set; }
    }
}
