/*
 * Edits an in-memory project XML document during conversion. Convert blanks stored password and
 * user values on the project, FTP server and VNC server items. It then sets the recorder item's
 * status to "Stopped", turns off ShowLdapSettings in appSettings, and finally hands the document
 * to ProjectSettingsConverter.ConvertRuntimeSettings. Items are located by
 * GetProjectBrowserItemNode, and the edits made here tolerate a missing node or attribute.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
	using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
	using System;
	using System.Linq;
	using System.Xml.Linq;

	internal partial class ProjectFileConverter : IProjectConverter
	{
		private const string ProjectNodeScriptName = "Peldevio.ApplicationFramework.Tools.ProjectManager.Project";
		private const string NodeAttributeBeShellMenuPassword = "BeShellMenuPassword";
		private const string NodeAttributeIsConvertedFrom2X = "IsConvertedFrom2x";
		private const string NodeAttributeTouchBeep = "TouchBeep";
		private const string ScriptNameFtpServer = "Peldevio.ApplicationFramework.Tools.FtpServer.FtpServerSettings";
		private const string NodeAttributeNTLMUser = "NTLMUser";
		private const string NodeAttributeNTLMPassword = "NTLMPassword";
		private const string ScriptNameVncServer = "Peldevio.ApplicationFramework.Tools.VncServer.VncServerSettings";
		private const string NodeAttributeVncViewOnlyPassword = "VncViewOnlyPassword";
		private const string NodeAttributeVncFullAccessPassword = "VncFullAccessPassword";

		/// <summary>
		/// Converts the specified project.
		/// </summary>
		/// <param name="projectFile">The project file.</param>
		public void Convert(ProjectConversionContext projectFile)
		{
			// Changes are made on the context's document object; nothing here writes it to disk.
			var projectDocument = projectFile.XmlDocument;
			this.RemoveProjectNodeAttributes(projectDocument, ProjectNodeScriptName, NodeAttributeBeShellMenuPassword);
			this.RemoveProjectNodeAttributes(projectDocument, ScriptNameFtpServer, NodeAttributeNTLMUser, NodeAttributeNTLMPassword);
			this.RemoveProjectNodeAttributes(projectDocument, ScriptNameVncServer, NodeAttributeVncViewOnlyPassword, NodeAttributeVncFullAccessPassword);

			//Recorder related 
			this.SetErrorCode(projectDocument);
			this.CleanupProjectSettings(projectDocument);
			ProjectSettingsConverter.ConvertRuntimeSettings(null, projectDocument);
		}

		private void RemoveProjectNodeAttributes(XDocument projectFile, string scriptName, params string[] attributeNames)
		{
			var projectNode = GetProjectBrowserItemNode(projectFile, scriptName);
			foreach (var attributeName in attributeNames)
			{
				this.RemoveAttribute(projectNode, attributeName);
			}
		}

		private static XElement GetProjectBrowserItemNode(XDocument xDocument, string scriptName)
		{
			// Returns the first ProjectBrowserItems element whose ScriptName matches, or null when
			// none does.
			return xDocument.Descendants(XName.Get("ProjectBrowserItems")).FirstOrDefault(x => ScriptItemExists(x, scriptName));
		}

		private static bool ScriptItemExists(XElement projectBrowserItemNode, string scriptName)
		{
			// The ScriptName attribute lives in the ProjectManager XML namespace, and the test is
			// an ordinal substring match. So "…ProjectManager.Project" also matches any value that
			// merely contains it, and document order decides which item wins.
			var xAttribute = projectBrowserItemNode.Attribute(XName.Get("ScriptName", "Peldevio.ApplicationFramework.Tools.ProjectManager"));
			return xAttribute != null && xAttribute.Value.Contains(scriptName);
		}

		private void RemoveAttribute(XElement projectBrowserItemNode, string attributeName)
		{
			// The attribute is kept and only its value is emptied; a null item or absent attribute
			// is left alone, and an already empty value is not rewritten.
			var scriptAttribute = projectBrowserItemNode?.Attribute(XName.Get(attributeName));
			if (scriptAttribute != null && scriptAttribute.Value != string.Empty)
			{
				projectBrowserItemNode.SetAttributeValue(attributeName, string.Empty);
			}
		}

		private void SetErrorCode(XDocument projectFile)
		{
			XElement primaryRecorderNode = GetProjectBrowserItemNode(projectFile, "Peldevio.ApplicationFramework.Tools.ProjectRecorder");
			if (primaryRecorderNode == null)
			{
				return;
			}

			// SetAttributeValue adds the status attribute if the recorder item lacks it, so a
			// found recorder item always ends with "Stopped".
			primaryRecorderNode.SetAttributeValue(ProjectSettingNames.RecorderProjectSetting.Status, "Stopped");
		}

		private void CleanupProjectSettings(XDocument projectFile)
		{
			var root = projectFile?.Root;
			var appSettingsElement = root?.Element("appSettings");
			var existing = appSettingsElement?.Attribute("ShowLdapSettings");

			// TryParse accepts "true" in any case and fails on null, so only a parsable true value
			// is replaced, with "False".
			if (bool.TryParse(existing?.Value, out var isEnabled) && isEnabled)
			{
				existing.Value = false.ToString();
			}
		}
	}
}
