/*
 * Moves saved content for the alarm viewer and database viewer controls to a new XAML namespace
 * and type name, and renames their gallery and component files on disk to match. ConvertXaml runs
 * one update per control. Each update calls the base ChangeElementType on the document, then
 * renames the control's custom gallery file and moves its component folder contents under the
 * common documents folder. The disk steps run on every conversion, not only when the document
 * changed. Each step first checks that the old file or folder exists and returns if it does not,
 * so work already done is skipped on later runs.
 */
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Controls.DatabaseViewer;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.45.10555")]
    public sealed class AlarmViewerFXDataBaseViewerFXRestructureConverter : XamlConverter
    {
        #region Protected

        /// <summary>
        /// Both results are stored before they are combined so that both controls are processed.
        /// Writing the calls inline with || would skip the database viewer update whenever the
        /// alarm viewer update returned true.
        /// </summary>
        protected override bool ConvertXaml(XDocument document)
        {
            var isAlarmViewerFXUpdated = UpdateAlarmViewerFXNameSpaceAndTypeName(document);
            var isDataBaseViewerFXUpdated = UpdateDataBaseViewerFXNameSpaceAndTypeName(document);

            return isAlarmViewerFXUpdated || isDataBaseViewerFXUpdated;
        }

        #endregion Protected

        #region private functions

        private bool UpdateDataBaseViewerFXNameSpaceAndTypeName(XDocument document)
        {
            return ChangeXamlNameSpaceAndTypeName(document, typeof(DatabaseViewerFX), "DatabaseViewerFX", "clr-namespace:Peldevio.ApplicationFramework.Controls.DatabaseViewer;assembly=Peldevio.ApplicationFramework.Controls.DatabaseViewer", "Peldevio.ApplicationFramework.Controls.DatabaseViewer", "Peldevio.ApplicationFramework.Controls.DatabaseViewer", "DatabaseViewerFX");
        }

        private bool UpdateAlarmViewerFXNameSpaceAndTypeName(XDocument document)
        {
            return ChangeXamlNameSpaceAndTypeName(document, typeof(AlarmViewerFX), "AlarmViewerFX", "clr-namespace:Peldevio.ApplicationFramework.Controls.Alarm;assembly=Peldevio.ApplicationFramework.Controls.Alarm", "Peldevio.ApplicationFramework.Controls.Alarm", "Peldevio.ApplicationFramework.Controls.Alarm", "AlarmViewerFX");
        }

        /// <summary>
        /// Only the ChangeElementType result is returned. The gallery and component moves change
        /// the file system as a side effect, and their outcome is not reported.
        /// </summary>
        private bool ChangeXamlNameSpaceAndTypeName(XDocument document, System.Type controlType, string xamlElementName, string newElementNameSpaceName, string oldElementNameSpacePrefix, string newElementNameSpacePrefix, string oldControlName)
        {
            var isViewerFXChanged = ChangeElementType(xamlElementName, newElementNameSpaceName, oldElementNameSpacePrefix, controlType, document);

            var oldProjectCustomGalleryDirectoryPath = Path.Combine(PeldevioApplicationDT.PeldevioApplicationCommonDocuments, ApplicationConstants.ProjectsGalleryCustomDirectoryName);
            var oldProjectComponentsDirectoryPath = Path.Combine(PeldevioApplicationDT.PeldevioApplicationCommonDocuments, ApplicationConstants.ProjectComponentsDirectoryName);

            UpdateInCustomGalleryDirectory(oldProjectCustomGalleryDirectoryPath, xamlElementName, oldElementNameSpacePrefix, newElementNameSpacePrefix, oldControlName);
            UpdateInComponents(oldProjectComponentsDirectoryPath, xamlElementName, oldElementNameSpacePrefix, newElementNameSpaceName, newElementNameSpacePrefix);

            return isViewerFXChanged;
        }

        private static void UpdateInCustomGalleryDirectory(string oldProjectCustomGalleryDirectoryPath, string xamlElementName, string oldElementNameSpacePrefix, string newElementNameSpacePrefix, string oldControlName)
        {
            // The old gallery name is element name, separator, old prefix, extension, and the new
            // name reverses the order to new prefix, separator, control name. For the alarm
            // viewer, AlarmViewerFX + separator + Peldevio.ApplicationFramework.Controls.Alarm +
            // extension becomes Peldevio.ApplicationFramework.Controls.Alarm + separator +
            // AlarmViewerFX + extension.
            var oldCustomProjectGalleryPath = Path.Combine(oldProjectCustomGalleryDirectoryPath, xamlElementName + ProjectGalleryElementBase.FileExtensionSeparator + oldElementNameSpacePrefix + ProjectGalleryElementBase.ConsolidatedTemplatesExtension);

            if (!File.Exists(oldCustomProjectGalleryPath))
                return;

            var newCustomProjectGalleryPath = Path.Combine(oldProjectCustomGalleryDirectoryPath, newElementNameSpacePrefix + ProjectGalleryElementBase.FileExtensionSeparator + oldControlName + ProjectGalleryElementBase.ConsolidatedTemplatesExtension);
            // If a file already has the new name, that file is kept and the old file stays where
            // it is. In both cases the file at the new name is the one loaded and rewritten below.
            if (!File.Exists(newCustomProjectGalleryPath))
            {
                File.Move(oldCustomProjectGalleryPath, newCustomProjectGalleryPath);
            }

            var galleryDocument = XDocument.Load(newCustomProjectGalleryPath);
            // Throws when the root is not PeldevioProjectElementGallery or has no
            // ProjectComponentName attribute.
            galleryDocument.Element(XName.Get("PeldevioProjectElementGallery")).Attribute(XName.Get("ProjectComponentName")).SetValue(newElementNameSpacePrefix + ProjectGalleryElementBase.FileExtensionSeparator + oldControlName);
            // The ProjectComponentName written above uses the same prefix + separator + control
            // name as the file name, so the file's content matches its name.
            galleryDocument.Save(newCustomProjectGalleryPath);
        }

        private static void UpdateInComponents(string oldProjectComponentsDirectoryPath, string xamlElementName, string oldElementNameSpacePrefix, string newElementNameSpaceName, string newElementNameSpacePrefix)
        {
            // Component folders are named by joining element name, old prefix and licensing
            // version with the gallery separator. The new folder name replaces only the first part
            // with the new prefix.
            var oldProjectComponentDirectoryPath = Path.Combine(oldProjectComponentsDirectoryPath, string.Join(ProjectGalleryElementBase.FileExtensionSeparator, xamlElementName, oldElementNameSpacePrefix, LicensingConstants.Version));

            if (!Directory.Exists(oldProjectComponentDirectoryPath))
                return;

            var newProjectComponentDirectoryPath = Path.Combine(oldProjectComponentsDirectoryPath, string.Join(ProjectGalleryElementBase.FileExtensionSeparator, newElementNameSpacePrefix, oldElementNameSpacePrefix, LicensingConstants.Version));

            if (!Directory.Exists(newProjectComponentDirectoryPath))
            {
                Directory.CreateDirectory(newProjectComponentDirectoryPath);
            }

            // Assembly information files are rewritten, not moved. The replacement needs the exact
            // text <Name>element name</Name> followed directly by the new namespace string;
            // without it the file is copied unchanged. A file that already exists in the new
            // folder is skipped and remains in the old folder.
            var templateFilesPaths = Directory.GetFiles(oldProjectComponentDirectoryPath, "*" + ProjectGalleryElementBase.AssemblyInformationExtension);
            for (var i = 0; i < templateFilesPaths.Length; i++)
            {
                var templateFilePath = templateFilesPaths[i];
                var destFilePath = Path.Combine(newProjectComponentDirectoryPath, Path.GetFileName(templateFilePath));
                if (File.Exists(destFilePath))
                    continue;

                var xmlDoc = new XmlDocument();
                xmlDoc.Load(templateFilePath);
                xmlDoc.LoadXml(xmlDoc.OuterXml.Replace(@"<Name>" + xamlElementName + @"</Name>" + newElementNameSpaceName, @"<Name>" + newElementNameSpacePrefix + @"</Name>" + newElementNameSpaceName));
                xmlDoc.Save(destFilePath);
                File.Delete(templateFilePath);
            }

            // XAML templates are moved unchanged. File.Move throws if a file with the same name
            // already exists in the new folder.
            var templates = Directory.GetFiles(oldProjectComponentDirectoryPath, "*" + ProjectGalleryElementBase.XamlTemplateExtension);
            for (var i = 0; i < templates.Length; i++)
            {
                var templateFilePath = templates[i];
                File.Move(templateFilePath, Path.Combine(newProjectComponentDirectoryPath, Path.GetFileName(templateFilePath)));
            }

            // The old folder is deleted only when it is completely empty, so any skipped files or
            // other entries keep it in place.
            if (!Directory.EnumerateFiles(oldProjectComponentDirectoryPath).Any() && !Directory.EnumerateDirectories(oldProjectComponentDirectoryPath).Any())
            {
                Directory.Delete(oldProjectComponentDirectoryPath, true);
            }
        }

        #endregion private functions
    }
}
