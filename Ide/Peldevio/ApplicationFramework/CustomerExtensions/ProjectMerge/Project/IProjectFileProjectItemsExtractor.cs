/*
 * Declares how merge code reads and edits a project file's item tree: find the root items element,
 * list object elements, get an element's child objects, compare or classify elements, and get or
 * add the dependent-upon attribute and template screen element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;


namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
	public interface IProjectFileProjectItemsExtractor
	{
		XElement GetRootProjectItemsElementOrDefault(XmlFileInfo projectFileXml);
		IEnumerable<XElement> GetAllDescendingObjectElementsExceptTemplateScreens(XmlFileInfo projectFileXml);
		IEnumerable<XElement> ExtractChildObjects(XElement parentGroupObjectElement);

		/// <summary>
		/// Both equality checks take two raw elements, so items from different project files can be
		/// compared without first being wrapped.
		/// </summary>
		bool AreFileNameEqual(XElement first, XElement second);
		bool AreNameEqual(XElement first, XElement second);

		XAttribute GetFileNameAttributeOrDefault(XElement element);
		XAttribute GetNameAttributeOrDefault(XElement element);

		bool IsGroupProjectItem(XElement element);
		bool IsProjectItemsElement(XElement element);
		bool IsScreenDesignerProjectItem(XElement element);

		XAttribute GetOrAddDependentUponAttribute(XElement epic);
		XElement GetOrAddTemplateScreenElement(XElement epic);
	}
}
