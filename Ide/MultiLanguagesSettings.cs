/*
 * Plain holder for per-merge multi-language state, shared between MultiLanguagesMerger and the
 * multi-language commands. It holds the template and extension XML files, the set of extension
 * keys, and the supported languages. Every property is a simple read/write field that is null
 * until assigned. MultiLanguagesMerger assigns the files and a new key set at the start of each
 * merge.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

[Export(typeof (IMultiLanguagesSettings))]
internal class MultiLanguagesSettings : IMultiLanguagesSettings
{
    private XmlFileInfo _extensionMultiLanguagesFile;
    private HashSet<string> _extensionKeys;
    private IEnumerable<string> _supportedLanguages;
    private XmlFileInfo _templateMultiLanguagesFile;

    public XmlFileInfo ExtensionMultiLanguagesFile
    {
        get { return _extensionMultiLanguagesFile; }
        set { _extensionMultiLanguagesFile = value; }
    }

    public XmlFileInfo TemplateMultiLanguagesFile
    {
        get { return _templateMultiLanguagesFile; }
        set { _templateMultiLanguagesFile = value; }
    }

    /// <summary>
    /// The property hands out the set itself, so keys added by one caller are seen by every other
    /// reader during the same merge.
    /// </summary>
    public HashSet<string> ExtensionKeys
    {
        get { return _extensionKeys; }
        set { _extensionKeys = value; }
    }

    public IEnumerable<string> SupportedLanguages
    {
        get { return _supportedLanguages; }
        set { _supportedLanguages = value; }
    }
}
