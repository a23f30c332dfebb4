/*
 * Contract for reading FTP and VNC server settings from a project file; each kind has one member
 * that yields the settings elements and one that yields their root element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
	public interface IProjectFileServerSettingsExtracor
	{
		IEnumerable<XElement> ExtractFtpServerSettingsElements(XmlFileInfo projectFileXml);
		XElement GetFtpServerSettingsRootElementOrDefault(XmlFileInfo projectFileXml);

		IEnumerable<XElement> ExtractVncServerSettingsElements(XmlFileInfo projectFileXml);
		XElement GetVncServerSettingsRootElementOrDefault(XmlFileInfo projectFileXml);
	}
}
