/*
 * Holds the template and extension XML files for a merge. Both are null until assigned.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    public class XmlBasicSettings
    {
        private XmlFileInfo _templateXml;
        private XmlFileInfo _extensionXml;

        public XmlFileInfo TemplateXml
        {
            get
            {
                return _templateXml;
            }

            set
            {
                _templateXml = value;
            }
        }

        public XmlFileInfo ExtensionXml
        {
            get
            {
                return _extensionXml;
            }

            set
            {
                _extensionXml = value;
            }
        }

        /// <summary>
        /// The getter always returns false and the setter discards its value, so extension items
        /// are only removed when a derived class overrides this property.
        /// </summary>
        public virtual bool RemoveAllExtensionItems
        {
            get
            {
                return false;
            }

            set
            {
            }
        }
    }
}
