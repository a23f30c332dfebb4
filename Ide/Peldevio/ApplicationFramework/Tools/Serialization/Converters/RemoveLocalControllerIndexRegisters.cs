/*
 * Migrates designer XML by removing the links listed under a data source container's
 * OldProperties. ConvertDesigner takes the first matching Item, collects the link values of its ID
 * elements and deletes OldProperties. It then uses those links to remove matching Row elements
 * from the site's .opc register file on disk, and to remove Device elements whose site name equals
 * the text after the last '[' of a link.
 */
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.20.118")]
    public class RemoveLocalControllerIndexRegisters : XmlConverter
    {
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Only the first Item whose type attribute starts with the DataSourceContainer type
            // name is converted; later matches are ignored.
            var screenFiles = document.Root.Elements("Item")
                                      .Select(a => Tuple.Create(a, a.Attribute(XmlConverterManager.TypeAttributeName).Value))
                                      .Where(a => a.Item2.StartsWith(typeof(DataSourceContainer).FullName))
                                      .Select(a => a.Item1)
                                      .FirstOrDefault();

            // Returning false leaves the document unchanged when no container, OldProperties or
            // Devices element is present.
            if (screenFiles == null)
                return false;

            var siteName = screenFiles.Attribute(XmlConverterManager.SiteNameAttributeName).Value;

            XElement oldProperties;
            XElement devices;

            try
            {
                oldProperties = screenFiles.Element("OldProperties");
                if (oldProperties == null) return false;

                devices = screenFiles.Element("Devices");
                if (devices == null) return false;

                // ToList copies the links now, so removing OldProperties on the next line does not
                // empty the list.
                var sources = GetIds(oldProperties);

                oldProperties.Remove();
                OverwriteRegisterConfig(folderPath, siteName, sources);
                OverwriteDeviceIds(devices, sources);
            }
            catch (Exception e)
            {
                // Any failure in the steps above, including reading or saving the .opc file, is
                // rethrown with the site name.
                throw new ApplicationException(string.Format("Failed to convert one or more sites ({0})", siteName), e);
            }

            return true;
        }

        private void OverwriteRegisterConfig(string folderPath, string siteName, IList<string> sources)
        {
            var regFileName = string.Format("{0}.opc", siteName, "User");
            var filePath = Path.Combine(folderPath, regFileName);

            // A site with no register file skips this step without error.
            if (!File.Exists(filePath))
                return;

            var document = XDocument.Load(filePath, LoadOptions.PreserveWhitespace);
            // A Row is removed only when its grandparent's type is OPCGroupTag and its drv
            // attribute exactly equals one of the links.
            document.Descendants("Row")
                    .Select(row => Tuple.Create(row, row.Parent.Parent))
                    .Where(t => t.Item2.Attribute("type").Value == "OPCGroupTag" && sources.Contains(t.Item1.Attribute("drv").Value))
                    .Select(t => t.Item1)
                    .Remove();

            document.Save(filePath);
        }

        private void OverwriteDeviceIds(XElement devices, IList<string> devFileNames)
        {
            // The text after the last '[' is the device id: "A[B" gives "B", "A[" gives an empty
            // string and is dropped, and a link with no '[' is used whole.
            var deviceIds = devFileNames.Select(name => Tuple.Create(name, name.Split('[').LastOrDefault()))
                                        .Where(row => !string.IsNullOrEmpty(row.Item2))
                                        .Select(row => row.Item2);

            var xDevices = devices.Elements("Device").Select(row => Tuple.Create(row, row.Attribute(XmlConverterManager.SiteNameAttributeName).Value));

            xDevices.Where(row => deviceIds.Contains(row.Item2)).Select(row => row.Item1).Remove();
        }

        private IList<string> GetIds(XElement xml)
        {
            // ID elements without a link attribute are skipped.
            return xml.Elements("ID").Where(id => id.Attributes("link").Any()).Select(id => id.Attribute("link").Value).ToList();
        }
    }
}
