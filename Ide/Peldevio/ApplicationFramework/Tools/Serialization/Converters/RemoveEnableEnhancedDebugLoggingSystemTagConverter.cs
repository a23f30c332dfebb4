/*
 * Finds the first screen element in a designer document. Among that screen's direct children, it
 * takes the first one that has both a type attribute starting with the SystemDataItem full type
 * name and a site name attribute starting with the EnableEnhancedDebugLogging tag name, and
 * removes it. At most one such child is removed per call, and true is returned whether or not
 * anything matched.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// This converter goes through the system/site tags in every screen, and removes the one named
    /// EnableEnhancedDebugLogging as it has since been removed. 
    /// </summary>
    [XmlConverterVersion("2.0.1")]
	public class RemoveEnableEnhancedDebugLoggingSystemTagConverter : XamlConverter
	{
		protected override bool ConvertDesigner(string folderPath, XDocument document)
		{
			var screen = document.Descendants(ScreenTypeName).FirstOrDefault();
			if (screen != null)
			{
				// Both attributes are checked for null before their values are read, so children
				// missing either one are skipped. Matching uses StartsWith, so longer names that
				// share the prefix also match.
				var tagToRemove = screen.Elements().Where(
						e => e.Attribute(XmlConverterManager.TypeAttributeName) != null &&
							 e.Attribute(XmlConverterManager.SiteNameAttributeName) != null)
					.Select(e => new { Element = e, Type = e.Attribute(XmlConverterManager.TypeAttributeName).Value })
					.Where(e => e.Type != null && e.Type.StartsWith(typeof(SystemDataItem).FullName))
					.Select(e => new { Element = e, SiteName = e.Element.Attribute(XmlConverterManager.SiteNameAttributeName).Value })
					.Where(e => e.SiteName != null && e.SiteName.StartsWith(SystemTagNames.EnableEnhancedDebugLoggingTagName))
					.Select(e => e.Element.Element).FirstOrDefault();

				if (tagToRemove != null)
				{
					tagToRemove.Remove();
				}
			}

			return true;
		}
	}
}
