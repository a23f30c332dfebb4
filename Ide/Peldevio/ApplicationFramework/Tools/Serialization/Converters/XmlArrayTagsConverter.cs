/*
 * Migrates designer documents of global data access controllers to an array-based layout of data
 * items. ConvertDesigner checks the designerdef element and collects the collection elements under
 * GlobalDataItems. It then renames that node and records converted item names in
 * ConvertedObjectsState. Each collected collection gains a DataItemNames entry with a short array
 * type, and a sub-item block whose GlobalDataSubItem array type takes over the collection's
 * IObject base type and its property element. The designerDocumentElement field is assigned in
 * ConvertDesigner, and the property and helpers rely on that happening first.
 */
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.40.249")]
    public class XmlArrayTagsConverter : XmlConverter
    {
        public const string OldDataItemsNodeName = "DataItems";
        public const string GlobalDataItemsNodeName = "GlobalDataItems";
        public const string GlobalDataSubItemsNodeName = "GlobalDataSubItems";
        public const string InitialValueAttributeName = "InitialValue";
        public const string DataItemNamesNodeName = "DataItemNames";
        public const string ArraySizeAttributeName = "ArraySize";
        public const string ArrayIndexAttributeName = "ArrayIndex";
        public const string PrimitiveValueAttributeName = "primitive.value";


        #region Fields

        /// <summary>
        /// Root designerdef element of the document being converted; shared by the property and
        /// helper methods.
        /// </summary>
        private XElement designerDocumentElement;

        #endregion

        #region Properties

        private bool IsDataAccessServerDesignerDocument
        {
            get
            {
                //identify a dataaccessserver designer using the model obj attribute
                var modelObjAttribute = designerDocumentElement.Attribute(XName.Get(EncodingNames.CustomModelObjPropertyValue, EncodingNames.CustomModelObjPropertyValue));
                // The attribute's name and namespace are the same encoding string, and the test is
                // a substring match, so any value containing the GlobalController class name
                // qualifies.
                if (modelObjAttribute != null && modelObjAttribute.Value.Contains(typeof(GlobalController).Name))
                    return true;
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Returns false without changes when there is no designerdef element or it is not a global
        /// controller designer. Otherwise returns true, even when no GlobalDataItems node exists
        /// and nothing is altered.
        /// </summary>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            designerDocumentElement = document.Root.Element("designerdef");
            if (designerDocumentElement == null || !IsDataAccessServerDesignerDocument)
                return false;

            // The collection elements are gathered before the rename, because their lookup goes
            // through the global data items node by its old name.
            var dataItemsElements = GetDataItemsElementsFromDesignerDocument().ToList();
            RemoveDataItemNodesInDesignerDocument();
            foreach (var dataItemsElement in dataItemsElements)
            {
                ConvertDataItems(dataItemsElement);
                ConvertDataSubItems(dataItemsElement);
            }
            return true;
        }

        /// <summary>
        /// Adds a DataItemNames element, named with the recalc-on-demand value and holding a short
        /// array type with ArrayIndex 1, to the inner collection child, which must exist for the
        /// Add call.
        /// </summary>
        private void ConvertDataItems(XElement dataItems)
        {
            XElement numberArrayType = null;
            XElement itemNames = new XElement(DataItemNamesNodeName);

            itemNames.Add(new XAttribute(EncodingNames.NameAttributeName, EncodingNames.ReCalcWhenDemandedPropertyValue));

            numberArrayType = GetArrayType(typeof(short));
            numberArrayType.Add(GetArrayIndexValue(1));
            itemNames.Add(numberArrayType);

            dataItems.Element(EncodingNames.CustomCollectionClassName).Add(itemNames);
        }

        /// <summary>
        /// The new sub-item block is attached to dataItems only at the end, so both moves search
        /// the collection's original content rather than the freshly built elements.
        /// </summary>
        private void ConvertDataSubItems(XElement dataItems)
        {
            XElement subItemArrayType = null;
            XElement subItemParameter = null;
            XElement subItems = new XElement(EncodingNames.CustomAttributeClassName);

            subItemArrayType = GetArrayType(typeof(GlobalDataSubItem));
            subItems.Add(subItemArrayType);

            subItemParameter = new XElement(EncodingNames.CustomParameterClassName);
            AddArraySizeProperty(subItemParameter);
            MoveBaseTypeElement(dataItems, subItemParameter);
            subItemArrayType.Add(subItemParameter);

            MovePropertyElement(dataItems, subItemArrayType);
            dataItems.Add(subItems);
        }

        private void AddArraySizeProperty(XElement parent)
        {
            XElement sizeArrayType = null;
            XElement arraySize = new XElement(EncodingNames.CustomPropertyClassName);

            arraySize.Add(new XAttribute(EncodingNames.NameAttributeName, ArraySizeAttributeName));

            sizeArrayType = GetArrayType(typeof(int));
            sizeArrayType.Add(GetArrayIndexValue(0));
            arraySize.Add(sizeArrayType);

            parent.Add(arraySize);
        }

        private XElement GetArrayType(Type type)
        {
            XElement arraytype = new XElement(DataTypeNames.ArrayTypePropertyValue);
            // The type is stored by assembly-qualified name, so the text carries assembly identity
            // as well as the type name.
            XAttribute typeAttribute = new XAttribute(XmlConverterManager.TypeAttributeName, type.AssemblyQualifiedName);
            arraytype.Add(typeAttribute);
            return arraytype;
        }

        private XAttribute GetArrayIndexValue(object name)
        {
            // XAttribute formats the object as text, so the integers 0 and 1 passed here are
            // stored as "0" and "1".
            return new XAttribute(ArrayIndexAttributeName, name);
        }

        private void MoveBaseTypeElement(XElement dataItems, XElement target)
        {
            // Searches the children of every descendant for base type entries named IObject;
            // SingleOrDefault throws when more than one matches.
            XElement node = dataItems.Descendants().Elements(EncodingNames.ClassDefBaseTypeName)
                .SingleOrDefault(x => x.Attribute(ConvertCeNames.CeNameAttributeName).Value.Equals(ConvertNames.IObjectName));

            if (node != null)
            {
                // XContainer.Add clones an element that already has a parent, so target gets a
                // copy and Remove then detaches the original, which amounts to a move.
                target.Add(node);
                node.Remove();
            }
        }

        private void MovePropertyElement(XElement dataItems, XElement target)
        {
            XElement node = dataItems.Element(EncodingNames.CustomPropertyClassName);

            if (node != null)
            {
                target.Add(node);
                node.Remove();
            }
        }

        /// <summary>
        /// Returns early when GlobalDataItems is absent; otherwise renames it to the dataitems name
        /// and records name pairs from the old DataItems elements under GlobalDataSubItems.
        /// </summary>
        private void RemoveDataItemNodesInDesignerDocument()
        {
            string firstName = null;
            string lastName = null;

            var globalDataItems = designerDocumentElement.Element(GlobalDataItemsNodeName);
            if (globalDataItems == null)
                return;

            designerDocumentElement.Element(GlobalDataItemsNodeName).Name = ElementNames.dataitems;

            foreach (var child in designerDocumentElement.Descendants(GlobalDataSubItemsNodeName).Elements(OldDataItemsNodeName))
            {
                var classElements = child.Descendants(EncodingNames.CustomClassName);
                // Select keeps null attributes, so this counts class elements; for a child with
                // exactly four, the first and fourth names are recorded as a pair.
                if (classElements.Select(x => x.Attribute(ConvertCeNames.CeNameAttributeName)).Count() == 4)
                {
                    firstName = classElements.First().Attribute(ConvertCeNames.CeNameAttributeName).Value;
                    lastName = classElements.Last().Attribute(ConvertCeNames.CeNameAttributeName).Value;
                    ConvertedObjectsState.AddConvertedDataItem(firstName, lastName);
                }
            }
        }

        private IEnumerable<XElement> GetDataItemsElementsFromDesignerDocument()
        {
            // An empty array makes the caller's loop run zero times.
            if (designerDocumentElement.Element(GlobalDataItemsNodeName) == null)
                return new XElement[0];
            return designerDocumentElement.Element(GlobalDataItemsNodeName).Elements(EncodingNames.CustomCollectionClassName);
        }
    }
}
