/*
 * Adds a ShowErrorUnsupportedAlarmDistributionSettings attribute set to true to the project
 * component of a project file. The component is the first Component element whose XAML TypeName
 * attribute contains the project type name.
 */
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.50.00009")]
    internal class UnsupportedAlarmDistributionSettingsConverter : XmlConverter
    {
        #region Fields

        private const string UnsupportedSettingTagValue = "ShowErrorUnsupportedAlarmDistributionSettings";
        private const string ProjectComponentName = "Peldevio.ApplicationFramework.Tools.ProjectManager.Project";

        #endregion Fields

        #region Protected

        /// <summary>
        /// Returns true only when the project component exists and has no show-error flag yet, so
        /// running the step again on the same file changes nothing.
        /// </summary>
        protected override bool ConvertProject(string projectPath, XDocument projectFile)
        {
            var componentElement = GetComponentElement(projectFile, ProjectComponentName);
            if (componentElement == null)
                return false;
            if (componentElement.Attribute(UnsupportedSettingTagValue) != null)
                return false;
            componentElement.SetAttributeValue(UnsupportedSettingTagValue, true);
            return true;
        }

        #endregion Protected

        #region private functions

        private static XElement GetComponentElement(XDocument document, string componentType)
        {
            // Descendants("Component") matches only Component elements that have no namespace, and
            // the first match in document order is used.
            return document.Descendants("Component").FirstOrDefault(e => XmlHasAbstractionLayerTypeToFtp(e, componentType));
        }

        private static bool XmlHasAbstractionLayerTypeToFtp(XElement componentElement, string type)
        {
            var typeNameAttribute = componentElement.Attribute(XName.Get("TypeName", "http://schemas.microsoft.com/winfx/2006/xaml"));
            // Contains is a substring test, so a longer TypeName that includes the given type also
            // matches. An element without a TypeName attribute never matches.
            return typeNameAttribute != null && typeNameAttribute.Value.Contains(type);
        }

        #endregion private functions
    }
}
