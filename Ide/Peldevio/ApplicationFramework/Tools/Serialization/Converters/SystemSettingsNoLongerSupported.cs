/*
 * Blanks credential attributes in a runtime settings document and flags that unsupported system
 * settings should report an error. ConvertRuntimeSettings loads the file when no document is
 * given. It clears the shell menu password on the project Service, the NTLM user and password on
 * the FTP server Service, and both VNC passwords. It then sets
 * DoShowErrorUnsupportedSystemSettings to True on the project Service. Each Service is located by
 * FindNodeByName; a file it loaded is saved back, while a passed-in document is left for the
 * caller to save.
 */
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    static class SystemSettingsNoLongerSupported
    {
        private const string ProjectSettingsNode = "Peldevio.ApplicationFramework.Tools.ProjectManager.Project";
        private const string ShellPasswordId = "BeShellMenuPassword";
        private const string ShowUnsupportedSettingsErrorId = "DoShowErrorUnsupportedSystemSettings";

        private const string FtpServerSettingsNode = "Peldevio.ApplicationFramework.Tools.FtpServer.FtpServerSettings";
        private const string FtpServerNTLMUserId = "NTLMUser";
        private const string FtpServerNTLMPasswordId = "NTLMPassword";

        private const string VncServerSettingsNode = "Peldevio.ApplicationFramework.Tools.VncServer.VncServerSettings";
        private const string VncViewOnlyPasswordId = "VncViewOnlyPassword";
        private const string VncFullAccessPasswordId = "VncFullAccessPassword";

        public static bool ConvertRuntimeSettings(string filePath, XDocument document = null)
        {
            bool loadedFromFile = document == null;
            if(loadedFromFile)
            {
                document = XDocument.Load(filePath, LoadOptions.PreserveWhitespace);
            }

            ClearPasswordSettings(document, ProjectSettingsNode, ShellPasswordId);
            ClearPasswordSettings(document, FtpServerSettingsNode, FtpServerNTLMUserId, FtpServerNTLMPasswordId);
            ClearPasswordSettings(document, VncServerSettingsNode, VncViewOnlyPasswordId, VncFullAccessPasswordId);
            SetShowUnsupportedError(document);

            if(loadedFromFile)
            {
                // DisableFormatting keeps the whitespace preserved at load, so only the changed
                // attribute values differ in the file.
                document.Save(filePath, SaveOptions.DisableFormatting);
            }

            return true;
        }

        private static void ClearPasswordSettings(XDocument document, string settingsNodeId, params string[] keyIds)
        {
            XElement settingsNode = FindNodeByName(document, settingsNodeId);

            foreach(string passwordKeyId in keyIds)
            {
                ClearPasswordKeyIfAvailable(settingsNode, passwordKeyId);
            }
        }

        private static XElement FindNodeByName(XDocument document, string nodeId)
        {
            // Returns the first Service whose Name contains the id as a substring, or null when
            // none does.
            return document.Descendants("Service").FirstOrDefault(n => HasMatchingName(n, nodeId));
        }

        private static bool HasMatchingName(XElement element, string id)
        {
            XAttribute nameAttribute = element.Attribute(XName.Get("Name"));
            if(nameAttribute == null)
            {
                return false;
            }

            return nameAttribute.Value.Contains(id);
        }

        private static void ClearPasswordKeyIfAvailable(XElement settingsNode, string keyId)
        {
            // A null node from FindNodeByName reaches this point, so a missing Service is skipped
            // without error.
            XAttribute passwordKey = settingsNode?.Attribute(XName.Get(keyId));
            
            // Only existing, non-empty attributes are rewritten; absent keys are not created.
            if(passwordKey != null && passwordKey.Value != string.Empty)
            {
                settingsNode.SetAttributeValue(keyId, string.Empty);
            }
        }

        private static void SetShowUnsupportedError(XDocument document)
        {
            XElement settingsNode = FindNodeByName(document, ProjectSettingsNode);

            if(settingsNode != null)
            {
                // bool.TrueString writes the value True; with no project Service, no flag is
                // added.
                settingsNode.SetAttributeValue(ShowUnsupportedSettingsErrorId, bool.TrueString);
            }
        }
    }
}
