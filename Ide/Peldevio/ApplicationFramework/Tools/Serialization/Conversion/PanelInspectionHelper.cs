using System;
using System.IO;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
    /// <summary>
    /// Helper class for inspecting Panel root component and ensuring it has a property value
    /// under the correct situation.
    /// </summary>
    internal static class PanelInspectionHelper
    {
        /// <summary>
        /// Whether or not the given project version needs the Panel inspection to kick in.
        /// </summary>
        /// <param name="projectPath">The path of the project.</param>
        /// <param name="productVersion">The product version.</param>
        /// <returns>Whether or not the given project version needs the Panel inspection to kick in.</returns>
        internal static bool ShouldPerformPanelRootComponentInspection(string projectPath, Version productVersion)
        {
            // Always returns false, so no project version triggers the Panel inspection.
            return false;
        }

        /// <summary>
        /// Parses the project document and determines whether to attempt inspection or not.
        /// </summary>
        /// <param name="projectPath">Path of the project document.</param>
        /// <returns>Whether or not to perform the Panel inspection.</returns>
        private static bool inspectProject(string projectPath)
        {
            // Reads Packaging.xml from the project's folder. A missing file throws instead of
            // returning false.
            var projectDoc = XDocument.Load(
                Path.Combine(Path.GetDirectoryName(projectPath), "Packaging.xml"),
                LoadOptions.PreserveWhitespace);

            var componentList = projectDoc?.Root?.Element("Components");

            if (componentList == null)
            {
                return false;
            }

            var typeAttribute = componentList.Attribute("ConceptualType");

            // The ConceptualType must equal "Panel", ignoring case. A missing or empty value means
            // no inspection.
            if (string.IsNullOrEmpty(typeAttribute?.Value)
                || !typeAttribute.Value.Equals("Panel", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var panelBehaviorAttribute = componentList.Attribute("Behavior");

            if (string.IsNullOrEmpty(panelBehaviorAttribute?.Value))
            {
                return false;
            }

            // Only the first comma-separated flag counts, and it must match "Panel" exactly,
            // including case. For example, "Panel,Foo" returns true and "Foo,Panel" returns false.
            var flags = panelBehaviorAttribute.Value.Split(',');
            if (flags.Length > 0 && flags[0].Equals("Panel"))
            {
                return true;
            }

            return false;
        }
    }
}
