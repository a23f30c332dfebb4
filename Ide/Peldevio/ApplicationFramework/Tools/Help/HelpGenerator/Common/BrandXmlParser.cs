/*
 * Reads the Property and NewValue pair of every UsageLabel element in a brand XML file, located
 * through FilePathCache, into a new SettingsDictionary.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
    internal sealed class BrandXmlParser
    {
        private readonly FilePathCache _fileCache;

        public BrandXmlParser(FilePathCache cache)
        {
            _fileCache = cache;
        }

        public SettingsDictionary Process(string xmlPath, SettingsDictionary outerDictionary)
        {
            var output = new SettingsDictionary();
            // A file the cache cannot resolve gives an empty dictionary rather than an error.
            if (!_fileCache.ContainsFile(xmlPath, outerDictionary))
            {
                return output;
            }

            var xml = XElement.Load(_fileCache.GetPath(xmlPath, outerDictionary));
            foreach (XElement node in xml.Descendants("UsageLabel"))
            {
                output.Add(node.Element("Property").Value, node.Element("NewValue").Value);
            }
            return output;
        }
    }
}
