using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Removes 'Printer SMS / Alarm Confirmation' devices from OutputDevice project items on project load.
    /// Does not delete the device folder itself, only deletes the device's XML file and removes the device from Devices.xml and Project.xml.
    /// </summary>
    internal partial class RemovePrinterSmsConverter : IProjectConverter
    {
        private const string DeviceManagerProjectType = "Peldevio.ApplicationFramework.Tools.DeviceManager";
        private const string ToolsAssemblyName = "ToolsIde";
        private const string DeviceManagerProjectItemTag = "DeviceManagerProjectItem";
        private const string OutputDeviceProjectItemTag = "OutputDeviceProjectItem";
        private const string NameTag = "Name";
        private const string FilenameTag = "Filename";
        private const string OutputDeviceType = "OutputDevice";
        private const string DevicesXmlFileName = "Devices.xml";
        private const string ProjectXmlFileName = "Project.xml";
        private const string ProjectFilesTag = "ProjectFiles";
        private const string ProjectFileTag = "ProjectFile";

        private static readonly string[] BlacklistedPrinterOutputDeviceIds = new[]
        {
            "0fce417b-0817-42f8-a9f6-4adce7de94e5", // Printer SMS
            "6a04cb74-da22-40f1-82f1-c328a9eb3616"  // Printer Alarm Confirmation
        };
        private static readonly string[] BlacklistedPrinterDeviceTypes = new[]
        {
            "printsms",
            "alarmconfirmation"
        };

        public void Convert(ProjectConversionContext context)
        {
            // A context without a project document has nothing to convert.
            if (context == null || context.XmlDocument == null)
                return;

            DeviceManagerProjectItemTagTraverser(context);
        }

        /// <summary>
        /// Removes the blacklisted output devices below the device manager project item.
        /// </summary>
        /// <param name="context">The context.</param>
        private static void DeviceManagerProjectItemTagTraverser(ProjectConversionContext context)
        {
            // Only the first device manager project item is processed; any further ones are left
            // unchanged.
            var deviceManagerProjectItem = GetDeviceManagerProjectItemTags(context.XmlDocument, DeviceManagerProjectItemTag).FirstOrDefault();

            if (deviceManagerProjectItem == null)
                return;

            var outputDeviceItems = GetDeviceManagerProjectItemTags(deviceManagerProjectItem, OutputDeviceProjectItemTag)
                .Where(item => ShouldRemoveOutputDeviceItem(context.FilePath, item))
                .ToList();

            if (outputDeviceItems.Count == 0)
                return;

            // Names are captured before the items are removed from the tree; items without a Name
            // attribute are still removed from the project but leave no file to delete and no
            // settings entry to clean.
            var removedDeviceNames = outputDeviceItems.Select(item => (string)item.Attribute(NameTag))
                .Where(name => !string.IsNullOrEmpty(name))
                .ToList();

            var filename = (string)deviceManagerProjectItem.Attribute(FilenameTag);
            // A device manager item without a Filename attribute falls back to Devices.xml.
            if (string.IsNullOrEmpty(filename))
                filename = DevicesXmlFileName;

            // Both settings files are loaded before anything is removed, so if either is missing
            // or unreadable the converter returns with the project document untouched and no
            // device files deleted.
            if (!TryLoadProjectFileForProjectItem(context.FilePath, filename, out var deviceFilePath, out var deviceSettingsDocument))
                return;

            if (!TryLoadProjectFileForProjectItem(context.FilePath, ProjectXmlFileName, out var projectSettingsPath, out var projectSettingsDocument))
                return;

            // Removal from the project document happens only after both settings files loaded; the
            // project document itself is not saved here, only the settings files are.
            foreach (var outputDeviceItem in outputDeviceItems)
                outputDeviceItem.Remove();

            foreach (var deviceName in removedDeviceNames)
            {
                DeleteDeviceXmlFiles(context.FilePath, deviceName);
            }

            // Devices.xml lists output devices by element text, while Project.xml names state
            // machines by attribute, hence the different selectors.
            RemoveDevicesFromSettingsXml(
                deviceFilePath,
                deviceSettingsDocument,
                deviceSettingsDocument?.Root?.Elements("OutputDevice"),
                e => e.Value,
                removedDeviceNames);

            RemoveDevicesFromSettingsXml(
                projectSettingsPath,
                projectSettingsDocument,
                projectSettingsDocument?.Root?.Element("StateMachineManager")?.Elements("StateMachine"),
                e => (string)e.Attribute(NameTag),
                removedDeviceNames);
        }

        /// <summary>
        /// Gets the device manager project item tags.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="localName">The local name.</param>
        private static IEnumerable<XElement> GetDeviceManagerProjectItemTags(XContainer container, string localName)
        {
            return XmlTraverserHelper.GetElementsByLocalName(container, "ProjectItemBroker", "ProjectItem", localName);
        }

        /// <summary>
        /// Determines whether the OutputDeviceProjectItem should be removed.
        /// </summary>
        /// <param name="documentPath">The document path.</param>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <c>true</c> if the OutputDeviceProjectItem should be removed; otherwise, <c>false</c>.
        /// </returns>
        private static bool ShouldRemoveOutputDeviceItem(string documentPath, XElement item)
        {
            var type = (string)item.Attribute(TagNames.TypeTag);
            // If the Type attribute does not resolve to a device type id, the DeviceType attribute
            // is used instead and matched as a case-insensitive substring, so any value containing
            // one of the blacklisted names is removed.
            if (!TryGetDeviceTypeFromType(documentPath, type, out var deviceType))
            {
                var deviceTypeAttribute = (string)item.Attribute(TagNames.DeviceTypeTag);
                if (!string.IsNullOrEmpty(deviceTypeAttribute))
                    return BlacklistedPrinterDeviceTypes.Any(blacklisted => deviceTypeAttribute.Contains(blacklisted, StringComparison.OrdinalIgnoreCase));

                // An item with neither a resolvable type nor a DeviceType attribute is kept.
                return false;
            }

            // A resolved type id is removed only on an exact, case-insensitive match against the
            // blacklisted ids.
            return BlacklistedPrinterOutputDeviceIds.Contains(deviceType, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Deletes the device XML files.
        /// </summary>
        /// <param name="documentPath">The document path.</param>
        /// <param name="deviceName">Name of the device.</param>
        private static void DeleteDeviceXmlFiles(string documentPath, string deviceName)
        {
            if (!TryGetDeviceXmlFilePath(documentPath, deviceName, out var devicePath))
                return;

            // A device whose XML file is already gone is skipped instead of failing the
            // conversion.
            if (File.Exists(devicePath))
            {
                File.Delete(devicePath);
            }
        }

        /// <summary>
        /// Removes the devices from settings XML.
        /// </summary>
        /// <param name="xmlPath">XML path to Devices.xml or Project.xml</param>
        /// <param name="settingsDocument">The settings document for the xmlPath</param>
        /// <param name="settings">A list of devices or state machines in the document</param>
        /// <param name="nameSelector">A selector for the list of IEnumerable devices or state machines in the document that produces the names of each OutputDevice</param>
        /// <param name="removedDeviceNames">A list of device names that should be removed, or names of state machines to remove</param>
        private static void RemoveDevicesFromSettingsXml(string xmlPath, XDocument settingsDocument, IEnumerable<XElement> settings, Func<XElement, string> nameSelector, List<string> removedDeviceNames)
        {
            // Names are matched ignoring case, so an OutputDevice value or StateMachine Name that
            // differs only in case from the project item name is removed too.
            var settingsToRemove = settings?.Where(settingsElement => removedDeviceNames.Contains(nameSelector(settingsElement), StringComparer.OrdinalIgnoreCase)).ToList();

            if (settingsToRemove == null || settingsToRemove.Count == 0)
                return;

            foreach (var settingToRemove in settingsToRemove)
                settingToRemove.Remove();

            // The file is rewritten only when at least one element was removed, so an upgrade that
            // finds no matching entries leaves the settings file as it was.
            settingsDocument.Save(xmlPath);
        }
    }
}
