/*
 * Contract for reading pre-transfer and post-transfer command elements from a project file, each
 * together with its root element, plus an equality test between commands.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
	public interface IProjectFileTransferCommandsExtractor
	{
		IEnumerable<XElement> ExtractPreTransferElements(XmlFileInfo projectFileXml);
		XElement GetPreTransferRootElementOrDefault(XmlFileInfo projectFileXml);

		IEnumerable<XElement> ExtractPostTransferElements(XmlFileInfo projectFileXml);
		XElement GetPostTransferRootElementOrDefault(XmlFileInfo projectFileXml);

		/// <summary>
		/// Takes two command elements directly, so commands from separate files can be matched.
		/// </summary>
		bool AreTransferCommandEqual(XElement firstTransferCommand, XElement secondTransferCommand);
	}
}
