using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference
{
    /// <summary>
    /// One named value of a designer project item's metadata; the attribute names are part of the stored form.
    /// </summary>
    public class DesignerProjectItemMetadataDetail : Peldevio.ApplicationFramework.Interfaces.CrossReference.IDesignerProjectItemMetadataDetail
    {
        /// <summary>
        /// Serialization
        /// </summary>
        public DesignerProjectItemMetadataDetail()
        {
        }

        public DesignerProjectItemMetadataDetail(string key, string value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// Copies the key and value of another detail.
        /// </summary>
        public DesignerProjectItemMetadataDetail(Peldevio.ApplicationFramework.Interfaces.CrossReference.IDesignerProjectItemMetadataDetail detail)
            : this(detail.Key, detail.Value)
        {
        }

        [XmlAttribute(AttributeName = "Key")]
        public string Key { get; set; }

        [XmlAttribute(AttributeName = "Value")]
        public string Value { get; set; }
    }
}
