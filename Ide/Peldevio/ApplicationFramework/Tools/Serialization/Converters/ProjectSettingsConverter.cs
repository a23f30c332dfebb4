/*
 * Turns off structured tags in a runtime settings document. If the Project element's
 * UseStructuredTags attribute parses as true, it is rewritten to False and the method returns
 * true; otherwise nothing changes and it returns false.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    static class ProjectSettingsConverter
    {
        public static bool ConvertRuntimeSettings(string filePath, XDocument document = null)
        {
            bool loadedFromFile = document == null;
            if(loadedFromFile)
            {
                document = XDocument.Load(filePath,LoadOptions.PreserveWhitespace);
            }

            XAttribute isStructuredTag = document.Root?.Element("Project")?.Attribute("UseStructuredTags");
            // A missing root, element or attribute gives null, which TryParse reads as false.
            bool.TryParse(isStructuredTag?.Value, out bool useStructuredTags);
            if(!useStructuredTags)
            {
                return false;
            }

            isStructuredTag.Value = false.ToString();
            if(loadedFromFile)
            {
                document.Save(filePath, SaveOptions.DisableFormatting);
            }
            return true;
        }
    }
}
