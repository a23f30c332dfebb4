using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// The project files the printer SMS removal reads and deletes; all lie in the project
    /// document's folder.
    /// </summary>
    internal partial class RemovePrinterSmsConverter
    {
        /// <summary>
        /// Loads a file of the project's folder (Devices.xml, Project.xml). A missing or unreadable
        /// file gives false.
        /// </summary>
        private static bool TryLoadProjectFileForProjectItem(string documentPath, string fileName, out string filePath, out XDocument document)
        {
            filePath = null;
            document = null;
            var directory = string.IsNullOrWhiteSpace(documentPath) ? null : Path.GetDirectoryName(documentPath);
            if (string.IsNullOrEmpty(directory))
                return false;

            filePath = Path.Combine(directory, fileName);
            if (!File.Exists(filePath))
                return false;

            try
            {
                document = XDocument.Load(filePath, LoadOptions.PreserveWhitespace);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The device's own file: its name with the output device item's extension (.xml) in the
        /// project's folder.
        /// </summary>
        private static bool TryGetDeviceXmlFilePath(string documentPath, string deviceName, out string devicePath)
        {
            devicePath = null;
            var directory = string.IsNullOrWhiteSpace(documentPath) ? null : Path.GetDirectoryName(documentPath);
            if (string.IsNullOrEmpty(directory) || string.IsNullOrEmpty(deviceName))
                return false;

            devicePath = Path.Combine(directory, deviceName + ".xml");
            return true;
        }

        /// <summary>
        /// The device type id of the item's Type: the Guid the device class declares. A type that
        /// does not load or declares no Guid gives false.
        /// </summary>
        private static bool TryGetDeviceTypeFromType(string documentPath, string type, out string deviceType)
        {
            deviceType = null;
            if (string.IsNullOrEmpty(type))
                return false;

            var deviceClass = Type.GetType(type, false);
            var guid = deviceClass?.GetCustomAttribute<GuidAttribute>();
            if (guid == null)
                return false;

            deviceType = guid.Value;
            return true;
        }
    }

    /// <summary>
    /// Attribute names of the project's output device items.
    /// </summary>
    internal static class TagNames
    {
        public const string TypeTag = "Type";
        public const string DeviceTypeTag = "DeviceType";
    }
}
