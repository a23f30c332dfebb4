/*
 * Contract for reading the recipes of a loaded project file as plain strings rather than XML
 * elements.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
	public interface IProjectFileRecipeExtractor
	{
		IEnumerable<string> ExtractRecipes(XmlFileInfo projectFileXml);
	}
}
