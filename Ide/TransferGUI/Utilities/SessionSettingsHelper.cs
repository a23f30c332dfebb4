/*
 * Saves session settings to a small XML file, rebuilds them on load, and updates the shared
 * settings held by the TransferSettingsService from the current terminal selection. SaveSettings
 * and LoadSettings use the same path rule: the given directory, or the executing assembly's folder
 * when that is null or empty, joined with SessionSettings.xml. The element names written on save
 * are the dictionary keys read back on load, so renaming one side silently resets that setting to
 * its default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using TransferGUI.Models;
using TransferGUI.Services;

namespace TransferGUI.Utilities
{
    public class SessionSettingsHelper
    {
        private const string SessionSettingsFileName = "SessionSettings.xml";

        internal static void SaveSettings(SessionSettings sessionSettings, string localDirectory)
        {
            // A null settings object writes nothing and leaves any existing file as it is.
            if (sessionSettings == null)
            {
                return;
            }

            var baseDirectory = localDirectory;
            var sessionSettingsDocument = new XDocument()
            {
                Declaration = new XDeclaration("1.0", string.Empty, string.Empty)
            };
            var xmlRoot = new XElement("SessionSettings",
                new XElement("presetIpAddress", sessionSettings.PreSelectedIpAddress),
                new XElement("isIpAddressManuallyEntered", sessionSettings.IsIpAddressManuallyEntered),
                new XElement("shouldDisableTimeout", sessionSettings.ShouldDisableTimeout));
            sessionSettingsDocument.Add(xmlRoot);
            // Only UnauthorizedAccessException is ignored, so a denied save is lost without
            // notice; other exceptions propagate to the caller.
            try
            {
                sessionSettingsDocument.Save(GetSessionSettingsFilePath(baseDirectory));
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        internal static SessionSettings LoadSettings(string localDirectory)
        {
            bool isParsed;
            bool result;
            var baseDirectory = localDirectory;
            var sessionSettingsFileFullPath = GetSessionSettingsFilePath(baseDirectory);
            // When there is no file yet, a default-constructed SessionSettings is returned rather
            // than the explicit defaults built below.
            if (!File.Exists(sessionSettingsFileFullPath))
            {
                return new SessionSettings();
            }

            Dictionary<string, string> sessionSettingsDictionary;
            try
            {
                var rootElement = XDocument.Load(sessionSettingsFileFullPath).Root;
                var descendants = rootElement?.Descendants();
                // Descendants covers every nested element, and a repeated element name makes
                // ToDictionary throw ArgumentException, which the XmlException handler does not
                // catch.
                sessionSettingsDictionary = descendants?.ToDictionary(element => element.Name.ToString(), element => element.Value);
            }
            catch (XmlException)
            {
                // Malformed XML falls back to the explicit defaults below.
                sessionSettingsDictionary = null;
            }

            var defaultSessionSettings = new SessionSettings
            {
                PreSelectedIpAddress = string.Empty,
                IsIpAddressManuallyEntered = false,
                ShouldDisableTimeout = false
            };
            if (sessionSettingsDictionary == null)
            {
                return defaultSessionSettings;
            }

            // Each key falls back to its default when absent; a boolean that is present but cannot
            // be parsed, such as "yes", becomes false because TryParse leaves its out value false.
            return new SessionSettings()
            {
                PreSelectedIpAddress = sessionSettingsDictionary.ContainsKey("presetIpAddress")
                    ? sessionSettingsDictionary["presetIpAddress"]
                    : defaultSessionSettings.PreSelectedIpAddress,
                IsIpAddressManuallyEntered = sessionSettingsDictionary.ContainsKey("isIpAddressManuallyEntered")
                    ? bool.TryParse(sessionSettingsDictionary["isIpAddressManuallyEntered"], out result) && result
                    : defaultSessionSettings.IsIpAddressManuallyEntered,
                ShouldDisableTimeout = sessionSettingsDictionary.ContainsKey("shouldDisableTimeout")
                    ? bool.TryParse(sessionSettingsDictionary["shouldDisableTimeout"], out isParsed) && isParsed
                    : defaultSessionSettings.ShouldDisableTimeout
            };
        }

        internal static void ApplyTerminalSettings(List<DeviceEntry> executableSessions, bool isDisabled, string dataServicesIpAddress, bool shouldDisableTimeout)
        {
            // This changes the service's shared SessionSettings instance in place; nothing here
            // writes it to disk.
            var transferSettingsService = ServiceLocator.GetService<TransferSettingsService>();
            transferSettingsService.SessionSettings.ShouldDisableTimeout = shouldDisableTimeout;
            // Exactly one session pins its terminal's IP as not manually entered; a null list, an
            // empty one or several sessions go to the isDisabled branch.
            if (executableSessions == null || executableSessions.Count != 1)
            {
                if (!isDisabled)
                {
                    transferSettingsService.SessionSettings.PreSelectedIpAddress = string.Empty;
                    transferSettingsService.SessionSettings.IsIpAddressManuallyEntered = false;
                    return;
                }
                // When disabled, the data services address is recorded as a manually entered IP;
                // otherwise the selection is cleared.
                transferSettingsService.SessionSettings.PreSelectedIpAddress = dataServicesIpAddress;
                transferSettingsService.SessionSettings.IsIpAddressManuallyEntered = true;
                return;
            }

            // Count is exactly one here, so First() always finds an item.
            transferSettingsService.SessionSettings.PreSelectedIpAddress = executableSessions.First().TerminalInfo.IpAddress;
            transferSettingsService.SessionSettings.IsIpAddressManuallyEntered = false;
        }

        private static string GetSessionSettingsFilePath(string baseDirectory)
        {
            return Path.Combine(GetLocalDirectoryPath(baseDirectory), SessionSettingsFileName);
        }

        private static string GetLocalDirectoryPath(string baseDirectory = "")
        {
            if (!string.IsNullOrEmpty(baseDirectory))
            {
                return baseDirectory;
            }
            // A null or empty baseDirectory falls back to the folder containing the executing
            // assembly.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
    }
}
