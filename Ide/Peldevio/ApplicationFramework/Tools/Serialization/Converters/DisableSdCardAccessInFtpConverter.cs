/*
 * Sets the HMI reference flag of a project's first referenced item to false, but only for projects
 * whose resources file carries one fixed HMI identifier. ConvertProject finds the resources file
 * through HmiMgr.peldevio in the project folder and reads Settings/@HmiId from it. Only on an
 * exact match does it call DisableSdCardAccess on the project file.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.45.10236")]
    internal sealed class DisableSdCardAccessInFtpConverter : XamlConverter
    {
        #region Fields

        private const string ObjectElementName = "Object";

        #endregion Fields

        #region Protected

        protected override bool ConvertProject(string projectPath, XDocument projectFile)
        {
            string resourcesPath = GetResourcesFolderPath(projectPath);
            // An empty path means HmiMgr.peldevio had no usable ResourcesPath. A path that names
            // no existing file also leaves the project unchanged.
            if (resourcesPath.IsNullOrEmpty() || !File.Exists(resourcesPath))
                return false;

            XAttribute attribute = XDocument.Load(resourcesPath, LoadOptions.PreserveWhitespace).Root.Element("Settings").Attribute("HmiId");
            if (attribute == null)
                return false;
            string hmiId = attribute.Value.ToString();
            // string.Equals here is ordinal and case-sensitive, so the same identifier in
            // different case does not match.
            if (string.IsNullOrEmpty(hmiId) || !hmiId.Equals("91F73156-A153-48fb-8828-FA358DA8AAD5"))
                return false;
            return DisableSdCardAccess(projectFile);
        }

        #endregion Protected

        #region private functions

        private string GetResourcesFolderPath(string filePath)
        {
            // Expects HmiMgr.peldevio in the project folder and reads Settings from its root; a
            // missing file or element throws.
            XAttribute attribute = XDocument.Load(Path.Combine(filePath, "HmiMgr.peldevio"), LoadOptions.PreserveWhitespace).Root.Element("Settings").Attribute("ResourcesPath");
            if (attribute == null)
                return string.Empty;
            string resourcesPath = attribute.Value.ToString();
            // The value is resolved relative to the Script Files folder under the application
            // resources path. Path.Combine keeps a rooted second argument as it is, so an absolute
            // ResourcesPath is used directly.
            return !string.IsNullOrEmpty(resourcesPath) ? Path.Combine(Path.Combine(PeldevioApplication.ResourcesPath, "Script Files"), resourcesPath) : string.Empty;
        }

        private bool DisableSdCardAccess(XDocument projectFile)
        {
            // Takes the first Item inside a Reference inside an Item, in document order; later
            // matches are left unchanged.
            XElement referenceItem = projectFile.Descendants(XName.Get("Item")).Descendants(XName.Get("Reference")).Descendants(XName.Get("Item")).FirstOrDefault<XElement>();
            if (referenceItem == null)
                return false;
            XAttribute attribute = referenceItem.Attribute(XName.Get("HmiReference"));
            if (attribute == null)
                return false;
            // SetValue(false) stores the text "false". The method returns true only when the
            // attribute existed and was set.
            attribute.SetValue(false);
            return true;
        }

        #endregion private functions
    }
}
