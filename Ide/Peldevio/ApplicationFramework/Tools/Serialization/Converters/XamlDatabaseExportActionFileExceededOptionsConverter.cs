using Peldevio.ApplicationFramework.Tools.Action;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// This Class is the converter for DatabaseExportAction files
    /// </summary>
    [XmlConverterVersionAttribute("2.22.10527")]
    public class XamlDatabaseExportActionFileExceededOptionsConverter : XamlConverter
    {
        #region Constant

        /// <summary>
        /// Constant value for xml tag ParameterName
        /// </summary>
        private const string XmlTagName_ParameterName = "ParameterName";

        /// <summary>
        /// The xml tag name position constant
        /// </summary>
        private const string XmlTagName_Position = "Position";

        /// <summary>
        /// Constant value for the action name type annotation
        /// </summary>
        private const string DataExportActionName = "Database Export";

        /// <summary>
        /// Constant value for the action parameter names.
        /// </summary>
        private const string OverWriteParameterName = "overwrite";
        
        /// <summary>
        /// The overwrite older files parameter name
        /// </summary>
        private const string OverwriteOlderFilesParameterName = "overwriteOlderFiles";

        /// <summary>
        /// The group by date parameter name
        /// </summary>
        private const string GroupByDateParameterName = "groupByDate";

        /// <summary>
        /// Constant value for the object element name.
        /// </summary>
        private const string XmlTagNames_Object = "Object";

        /// <summary>
        /// Constant value for the xml tag value.
        /// </summary>
        private const string XmlTagName_Value = "Value";

        /// <summary>
        /// Constant value for the xml tag primitive value.
        /// </summary>
        private const string XmlTagName_PrimitiveValue = "primitive.value";

        /// <summary>
        /// Namespace of the action type
        /// </summary>
        private const string PeldevioActionNamespace = "Peldevio.ApplicationFramework.Tools.Action";

        /// <summary>
        /// The action assembly name
        /// </summary>
        private const string PeldevioActionAssemblyName = "Tools";

        /// <summary>
        /// The action parameter info action type name
        /// </summary>
        private const string ActionParameterInfoTypeName = "ActionParameterInfo";

        /// <summary>
        /// The action name of the concerned parameters
        /// </summary>
        private const string ActionName = "Action";

        /// <summary>
        /// The index constant to undefined positions
        /// </summary>
        private const int UndefinedPositionIndex = -1;
        #endregion

        /// <summary>
        /// Converts the existing Designer data to the new Designer data
        /// </summary>
        /// <param name="folderPath">The Configuration folder path</param>
        /// <param name="document">The xml document</param>
        /// <returns>true if document has been converted, false otherwise</returns>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Designer data names actions by display name, so elements are also filtered by their
            // system type to keep only actions.
            IEnumerable<XElement> elements = document.Descendants(XName.Get(DataExportActionName)).Where(FilterActionType<Action.Action>);

            return this.TryConvertDataExportActionElement(elements, true);
        }

        /// <summary>
        /// Converts the Xaml in data if it is applicable
        /// </summary>
        /// <param name="document">Config data</param>
        /// <returns>true if document has been converted, false otherwise</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            // In XAML the action element name is the fully qualified type name built from the
            // action namespace and assembly.
            XName databasExportActionPath = XamlConverter.GetFullXamlTypeName(DataExportActionName, PeldevioActionNamespace, PeldevioActionAssemblyName);

            IEnumerable<XElement> elements = document.Descendants(databasExportActionPath);
            return this.TryConvertDataExportActionElement(elements, false);
        }

        /// <summary>
        /// Filters if the given element represents an action of the given action type
        /// </summary>
        /// <typeparam name="T">Type of action for which to filter</typeparam>
        /// <param name="element">Element to be filtered</param>
        /// <returns>true if element represents an action of the specified type, otherwise false</returns>
        private static bool FilterActionType<T>(XElement element)
        {
            // The type check is a substring match on the short type name, so any system type that
            // contains "Action" passes.
            XAttribute systemTypeAttribute = element.Attribute(XName.Get(XamlConverter.SystemTypeAttribute, XamlConverter.PrefixedXamlNamespace));
            return systemTypeAttribute != null && systemTypeAttribute.Value.Contains(typeof(T).Name);
        }

        /// <summary>
        /// Converts boolean value in xml element
        /// </summary>
        /// <param name="element">Xml element to be converted</param>
        /// <param name="value">Value that indicates whether XML element contain true or false</param>
        private static void ConvertBoolParameterElementDesigner(XElement element, bool value)
        {
            // The value is found by position: the second child node of the second child node. A
            // layout that differs from this makes the value unchanged.
            var valueElement = (element.FirstNode?.NextNode as XElement)?.FirstNode?.NextNode as XElement;
            if (valueElement == null)
            {
                return;
            }

            valueElement.Value = value ? bool.TrueString : bool.FalseString;
        }

        /// <summary>
        /// Tries to convert the given elements to contain overwriteOlderFilesParameterElement and groupByDateParameterElement
        /// if the elements do not allready contain those.
        /// </summary>
        /// <param name="elements">Elements action tag</param>
        /// <param name="isDesigner">Is parameter contained in Designer</param>
        /// <returns>true if elements have been converted, otherwise false</returns>
        private bool TryConvertDataExportActionElement(IEnumerable<XElement> elements, bool isDesigner)
        {
            bool hasConvertedElements = false;
            foreach (XElement element in elements)
            {
                XAttribute nameAttribute = element.Attribute(XmlTagName_ParameterName);
                // Elements whose own ParameterName is other than "overwrite" are skipped; elements
                // without a ParameterName start a conversion.
                if (nameAttribute != null &&
                    !string.Equals(nameAttribute.Value, OverWriteParameterName))
                {
                    continue;
                }

                this.ConvertDataExportActionElementParameters(element, isDesigner);
                hasConvertedElements = true;
            }

            return hasConvertedElements;
        }

        /// <summary>
        /// Converts the given DataExportAction element to contain overwriteOlderFilesParameterElement and
        /// groupByDateParameterElement, if DataExportAction element does not allready contain those.
        /// </summary>
        /// <param name="dataExportActionElement">DataExport element to convert</param>
        /// <param name="isDesigner">Is parameter contained in the Designer</param>
        private void ConvertDataExportActionElementParameters(XElement dataExportActionElement, bool isDesigner)
        {
            // ToList makes the lookup concrete before RelocateElement adds siblings, so the new
            // parameters are not found by the same lookup.
            var actionSetElements = this.GetActionSetElements(dataExportActionElement, isDesigner).ToList();
            this.ConvertDataExportActionParameters(actionSetElements);
        }

        /// <summary>
        /// Gets the elements present in an action set
        /// </summary>
        /// <param name="dataExportActionElement">The actions element list</param>
        /// <param name="isDesigner">Is parameter contained in the designer</param>
        /// <returns>An IEnumerable containing the elements present in the action set</returns>
        private IEnumerable<XElement> GetActionSetElements(XElement dataExportActionElement, bool isDesigner)
        {
           if (isDesigner)
            {
                return dataExportActionElement.Descendants(XName.Get(DataExportActionName))
                    .Where(FilterActionType<ActionParameterInfo>);
            }

            XName actionParametersElementName = XamlConverter.GetFullXamlTypeName(XmlTagNames_Object, PeldevioActionNamespace, PeldevioActionAssemblyName);
            return dataExportActionElement.Descendants(actionParametersElementName);
        }

        /// <summary>
        /// Converts the parameters of the given DataExportAction
        /// </summary>
        /// <param name="dataExportActionElements">DataExportAction element to convert</param>
        private void ConvertDataExportActionParameters(List<XElement> dataExportActionElements)
        {
            // The new parameters are copied from the last "overwrite" element, so they take on its
            // shape and type annotation.
            XElement lastOverwriteParameterElement = dataExportActionElements.LastOrDefault(
                                                                 e =>
                                                                 {
                                                                     XAttribute nameAttribute = e.Attribute(XmlTagName_ParameterName);
                                                                     if (nameAttribute == null)
                                                                     {
                                                                         return false;
                                                                     }

                                                                     return nameAttribute.Value == OverWriteParameterName;
                                                                 });

            if (lastOverwriteParameterElement == null)
            {
                return;
            }

            // The new positions continue from the position of the last element in the list, not
            // from the highest position. For example, if the last element is at 5,
            // overwriteOlderFiles gets 6 and groupByDate gets 7.
            int maxPositionindex = this.GetPositionIndex(dataExportActionElements);
            // With no readable position on the last element nothing is added, because the new
            // positions could not be numbered.
            if (maxPositionindex == UndefinedPositionIndex)
            {
                return;
            }

            // overwriteOlderFiles defaults to true and groupByDate to false; the pre-increment
            // gives them consecutive positions after the last one.
            this.CreateParameter(dataExportActionElements, lastOverwriteParameterElement, OverwriteOlderFilesParameterName, true, ++maxPositionindex);
            this.CreateParameter(dataExportActionElements, lastOverwriteParameterElement, GroupByDateParameterName, false, ++maxPositionindex);
        }

        /// <summary>
        /// Creates a new parameter after the adjacent element, unless a parameter with that name already exists.
        /// </summary>
        /// <param name="dataExportActionElements">Data export action elements to search for the parameter</param>
        /// <param name="adjacentElement">Element that the new parameter is copied from</param>
        /// <param name="parameterName">Name of the new parameter</param>
        /// <param name="parameterDefaultValue">Value of the new parameter</param>
        /// <param name="position">Position of the new parameter</param>
        private void CreateParameter(List<XElement> dataExportActionElements, XElement adjacentElement, string parameterName, bool parameterDefaultValue, int position)
        {
            // A parameter that already exists is not added again, so running the conversion a
            // second time does not create duplicates.
            bool parameterExists = dataExportActionElements.Any(
                                                                 e =>
                                                                 {
                                                                     XAttribute nameAttribute = e.Attribute(XmlTagName_ParameterName);
                                                                     if (nameAttribute == null)
                                                                     {
                                                                         return false;
                                                                     }

                                                                     return nameAttribute.Value == parameterName;
                                                                 });

            if (parameterExists)
            {
                return;
            }

            this.RelocateElement(adjacentElement, position, parameterName, parameterDefaultValue);
        }

        /// <summary>
        /// Adds a copy of the adjacent element with the new parameter name, position and value to the parent of the adjacent element.
        /// </summary>
        /// <param name="adjacentElement">Adjacent element</param>
        /// <param name="newPositionIndex">Position where to place the new parameter</param>
        /// <param name="parameterName">Name of the new parameter</param>
        /// <param name="parameterDefaultValue">Value of the new parameter</param>
        private void RelocateElement(XElement adjacentElement, int newPositionIndex, string parameterName, bool parameterDefaultValue)
        {
            // The copy is a deep clone, so the attributes and value structure of the overwrite
            // element are reused unchanged except for name, position and value.
            var parameterElement = new XElement(adjacentElement);
            var newParameterNameAttribute = parameterElement.Attribute(XmlTagName_ParameterName);

            if (newParameterNameAttribute == null)
            {
                // A copy without a ParameterName or Position attribute is dropped without being
                // added.
                return;
            }

            // update parameter name
            newParameterNameAttribute.Value = parameterName;

            var newPositionAttribute = parameterElement.Attribute(XmlTagName_Position);

            if (newPositionAttribute == null)
            {
                return;
            }

            // update positionElement
            newPositionAttribute.Value = newPositionIndex.ToString(CultureInfo.InvariantCulture);

            // update value
            var valueElement = parameterElement.Elements(XName.Get(XmlTagNames_Object)).FirstOrDefault();
            // With no nested Object, the element is taken to be in the designer layout and its
            // value is set by position instead.
            if (valueElement != null)
            {
                var reportTypeAttribute = valueElement.Elements(XName.Get(XmlTagNames_Object)).FirstOrDefault()?.Attribute(XName.Get(XmlTagName_PrimitiveValue));

                if (reportTypeAttribute == null)
                {
                    return;
                }

                // bool.TrueString and bool.FalseString write "True" and "False".
                reportTypeAttribute.Value = parameterDefaultValue ? bool.TrueString : bool.FalseString;
            }
            else
            {
                ConvertBoolParameterElementDesigner(parameterElement, parameterDefaultValue);
            }

            // The copy is appended as the last child of the parent, not placed next to the
            // adjacent element; an element without a parent gets no copy.
            adjacentElement.Parent?.Add(parameterElement);
        }

        /// <summary>
        /// Gets position of the last of the given elements
        /// </summary>
        /// <param name="dataExportActionElements">Elements whose last element is looked for position index</param>
        /// <returns>Position index of the last element if present, otherwise <see cref="UndefinedPositionIndex"/></returns>
        private int GetPositionIndex(IEnumerable<XElement> dataExportActionElements)
        {
            // Only the last element in document order is read. An empty list or a missing or
            // non-numeric Position gives UndefinedPositionIndex.
            XAttribute positionAttribute = dataExportActionElements.LastOrDefault()?.Attribute(XmlTagName_Position);
            if (positionAttribute == null)
            {
                return UndefinedPositionIndex;
            }

            int positionIndex;
            return int.TryParse(positionAttribute.Value, out positionIndex) ? positionIndex : UndefinedPositionIndex;
        }
    }
}
