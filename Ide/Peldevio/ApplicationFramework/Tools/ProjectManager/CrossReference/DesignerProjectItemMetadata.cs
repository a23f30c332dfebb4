using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference
{
    /// <summary>
    /// The XML type and attribute names are part of the stored form, so renaming them breaks
    /// reading data saved earlier.
    /// </summary>
    [XmlType("DesignerProjectItemMetadata")]
    public class DesignerProjectItemMetadata : Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceItem, Peldevio.ApplicationFramework.Interfaces.CrossReference.IDesignerProjectItemMetadata
    {
        /// <summary>
        /// Gets or sets the item name
        /// </summary>
        [XmlAttribute(AttributeName = "ItemName")]
        public string ItemName { get; set; }

        /// <summary>
        /// Gets or sets the screen name
        /// </summary>
        [XmlAttribute(AttributeName = "ScreenName")]
        public string ScreenName { get; set; }

        /// <summary>
        /// Gets or sets the template screen name
        /// </summary>
        [XmlAttribute(AttributeName = "TemplateScreen")]
        public string TemplateScreen { get; set; }

        /// <summary>
        /// Gets or sets a list of project item detail metadata 
        /// </summary>
        [XmlArray("Details")]
        [XmlArrayItem("Detail", Type = typeof(DesignerProjectItemMetadataDetail))]
        public List<DesignerProjectItemMetadataDetail> Details { get; set; }
        #region Interface overrides

        /// <summary>
        /// Returning true makes the base CrossReferenceItem skip validation for this item.
        /// </summary>
        protected override bool IgnoreValidation { get { return true; } }

        #region IDesignerProjectItemMetadata

        /// <inheritdoc/>
        [XmlIgnore]
        ICollection<Peldevio.ApplicationFramework.Interfaces.CrossReference.IDesignerProjectItemMetadataDetail> Peldevio.ApplicationFramework.Interfaces.CrossReference.IDesignerProjectItemMetadata.Details
        {
            get
            {
                // Returns a new list each time, so adding to or removing from it leaves Details
                // unchanged. It throws if Details is null.
                return Details.OfType<Peldevio.ApplicationFramework.Interfaces.CrossReference.IDesignerProjectItemMetadataDetail>().ToList();
            }
            set
            {
                // Copies each incoming detail into a new DesignerProjectItemMetadataDetail,
                // replacing the list. A null value throws.
                Details = value.Select(d => new DesignerProjectItemMetadataDetail(d)).ToList();
            }
        }

        #endregion

        #endregion

    }
}
