/*
 * Contract for reading a project file's referenced assemblies either as XML elements, together
 * with their root container element, or as plain strings.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
	public interface IProjectFileReferencedAssembliesExtractor
	{
		IEnumerable<XElement> ExtractReferencedAssembliesElements(XmlFileInfo projectFileXml);
		XElement GetReferencedAssembliesRootElementOrDefault(XmlFileInfo projectFileXml);

		IEnumerable<string> ExtractReferencedAssemblies(XmlFileInfo projectFileXml);
	}
}
