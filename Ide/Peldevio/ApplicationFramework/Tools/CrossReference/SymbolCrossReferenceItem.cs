/*
 * Records a symbol reference together with the size it is shown at and whether it is animated. The
 * values are plain XML attributes on a SymbolItem element, and the parameterless constructor
 * serves XmlSerializer. The interface view exposes the same three values read-only, with each read
 * going through the virtual property.
 */
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference
{
    [XmlType("SymbolItem")]
    public class SymbolCrossReferenceItem : CrossReferenceItem, Interfaces.ISymbolCrossReferenceItem
    {
        private int width;
        private int height;
        private bool isAnimated;

        public SymbolCrossReferenceItem() {}

        /// <summary>
        /// The name triple goes to the base item; width, height and the animation flag are set
        /// through the virtual setters. There is no range check, so zero or negative sizes are
        /// stored as given.
        /// </summary>
        public SymbolCrossReferenceItem(
            string targetFullName, 
            string targetPropertyName, 
            string sourceFullName,
            int width, 
            int height, 
            bool isAnimated) : 
                base(targetFullName, targetPropertyName, sourceFullName)
        {
            Width = width;
            Height = height;
            IsAnimated = isAnimated;
        }

        [XmlAttribute(AttributeName = "Width")]
        public virtual int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        [XmlAttribute(AttributeName = "Height")]
        public virtual int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        [XmlAttribute(AttributeName = "IsAnimated")]
        public virtual bool IsAnimated
        {
            get { return isAnimated; }
            set { isAnimated = value; }
        }

        /// <summary>
        /// Getter only, so a caller holding the interface cannot change the size.
        /// </summary>
        int Interfaces.ISymbolCrossReferenceItem.Width
        {
            get { return Width; }
        }

        int Interfaces.ISymbolCrossReferenceItem.Height
        {
            get { return Height; }
        }

        bool Interfaces.ISymbolCrossReferenceItem.IsAnimated
        {
            get { return IsAnimated; }
        }
    }
}
