using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.OutputGeneration;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System.IO;
using System.Xml;

using TargetPlatform = Core.Api.Platform.TargetPlatform;

namespace Peldevio.ApplicationFramework.Tools.DeviceManager {
    public class DeviceManagerProjectItem : GroupProjectItem, IAdditionalStorage {
        /// <summary>
        /// Device manager XML extension.
        /// </summary>
        private const string DeviceManagerXmlExtension = ".xml";

        public DeviceManagerProjectItem() : base() {
            Name = "Device Manager";
        }

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        public override string FileExtension {
            get {
                return ".devicemanager";
            }
        }

        /// <summary>
        /// Add device.
        /// </summary>
        /// <param name="e"> Event arguments.</param>
        internal void AddNewDevice(DeviceManagerCommand e) {
            IDeviceManagerService deviceManagerService = GetService<IDeviceManagerService>();
            if(deviceManagerService != null) {
                deviceManagerService.AddDevice(e.DeviceType);
            }
        }

        /// <summary>
        /// Save the device manager as XML file.
        /// </summary>
        /// <param name="devicemanagerPath"> The path of devicemanager xml file. </param>
        private string Save(string devicemanagerPath) {
            XmlNode main;
            XmlDocument xmlDocument = new XmlDocument();
            // The root element is named after this item; characters not allowed in an XML name,
            // such as the space in the default "Device Manager", are encoded.
            main = xmlDocument.CreateElement(XmlConvert.EncodeName(Name));
            xmlDocument.AppendChild(main);

            foreach(IProjectItem item in ProjectItems) {
                XmlNode child = xmlDocument.CreateElement("ProjectItemContent");
                // Each entry names the item plus ".xml", so an item "Printer" is listed as
                // "Printer.xml"; only names are written, not device content.
                child.InnerText = item.Name + DeviceManagerProjectItem.DeviceManagerXmlExtension;
                main.AppendChild(child);
            }
            // The document is written to a temp path and the handler decides on dispose whether to
            // replace the target, so the save must finish inside the using block.
            using(var writeOnDiffHandler = WriteOnDiffHandler.Create(devicemanagerPath)) {
                xmlDocument.Save(writeOnDiffHandler.TempFilePath);
            }
            return devicemanagerPath;
        }

        #region IAdditionalStorage Members

        /// <summary>
        /// Load, Save and Delete do nothing; the index exists only as a build file.
        /// </summary>
        void IAdditionalStorage.Load(string projectPath, string configurationName) { }

        void IAdditionalStorage.Save(string projectPath, string configurationName) { }

        void IAdditionalStorage.Delete(string projectPath, string configurationName) { }

        string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform platform) {
            return new string[0];
        }

        string[] IAdditionalStorage.GetBuildFiles(string projectPath, string configurationName, TargetPlatform platform) {
            ITargetService targetService = GetService<ITargetService>();
            // The file name comes from this item's Filename but the folder from the current
            // target's project path; the projectPath argument is not used.
            string devicemanagerPath = Path.Combine(targetService.CurrentTargetInfo.ProjectPath, Path.GetFileName(this.Filename));

            // Building always regenerates the index and reports that single file.
            string[] buildFiles = new string[1];
            buildFiles[0] = Save(devicemanagerPath);
            return buildFiles;
        }

        string[] IAdditionalStorage.GetBuildDirectories(string projectPath, string configurationName, TargetPlatform platform) {
            return new string[0];
        }

        string[] IAdditionalStorage.GetFilesToIgnore(string projectPath, TargetPlatform platform) {
            return new string[0];
        }

        string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform platform) {
            return new string[0];
        }

        #endregion

        /// <summary>The attribute of the device manager item's file, as the printer SMS converter reads it.</summary>
        public const string DeviceXmlFileElementName = "Filename";
    }
}
