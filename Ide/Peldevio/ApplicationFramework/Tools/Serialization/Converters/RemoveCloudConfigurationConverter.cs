/*
 * Removes cloud configuration from a project in two steps. First it deletes the Config folder's
 * XML files whose names end in one of three fixed suffixes. Then it removes the CloudConfiguration
 * element from the project document. ConvertProject reports true whether or not anything was
 * found.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    [XmlConverterVersion("2.52.4")]
    public class RemoveCloudConfigurationConverter : XmlConverter
    {
        private const string CloudConfigurationElement = "CloudConfiguration";

        private static readonly string[] CloudConfigurationFileNameSuffixes =
        {
            "_Connector",
            "_ThingDictionary",
            "_CloudConnection"
        };

        #region Overridden methods
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            DeleteCloudConfigurationFiles(folderPath);
            return ConvertConfiguration(document);
        }
        #endregion

        internal bool ConvertConfiguration(XDocument document)
        {
            var element = this.FindCloudConfigurationElement(document);
            // With no matching element the document is left unchanged.
            element?.Remove();

            return true;
        }

        #region Auxiliary methods

        private XElement FindCloudConfigurationElement(XContainer document)
        {
            // Only elements named CloudConfiguration in no namespace are searched, and the first
            // whose Name attribute equals "CloudConfiguration" is taken. The string cast yields
            // null for a missing attribute, so such elements are simply skipped.
            return document
              .Descendants(CloudConfigurationElement)
              .FirstOrDefault(x => (string)x.Attribute("Name") == "CloudConfiguration");
        }

        private static void DeleteCloudConfigurationFiles(string folderPath)
        {
            // Joined with a forward slash, so "C:\\Proj" gives "C:\\Proj/Config". When that folder
            // does not exist nothing is deleted, and the XML step still runs.
            var configFolderPath = string.Format(CultureInfo.InvariantCulture, "{0}/Config", folderPath);
            if (Directory.Exists(configFolderPath) == false)
            {
                return;
            }

            for (int i = 0; i < CloudConfigurationFileNameSuffixes.Length; i++)
            {
                var suffix = CloudConfigurationFileNameSuffixes[i];
                // Matches paths such as folder/Config/<prefix>_Connector.xml; the suffixes end the
                // file name.
                foreach (var filePath in Directory.GetFiles(configFolderPath, "*" + suffix + ".xml"))
                {
                    File.Delete(filePath);
                }
            }
        }

        #endregion
    }
}
