/*
 * Rewrites each old-style database export action in a XAML document into the new parameter scheme.
 * ConvertXaml collects the action elements, and CreateParametersForDatabaseExport keeps those
 * whose overWrite attribute equals AllowNoProperty. Each kept action goes to
 * ConvertDatabaseExportAction, which runs its steps in a fixed order: strip the ObjectName text
 * from one method info's ParameterTypeString, delete the overWrite parameter and close its
 * position gap, rename two parameters, then add an overwrite parameter cloned from
 * delimitedWithComma. The helpers change the XElements in place, and the protected virtual finders
 * let a subclass change which elements are touched.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("1.40.66")]
    public class XamlDatabaseExportActionXamlConverter : XamlConverter
    {
        private const string ActionName = "Database Export";
        protected const string ParameterName = "ParameterName";
        protected const string Position = "Position";
        private const string ObjectNameParameterName = "ObjectName";
        private const string ParameterTypeStringParameterName = "ParameterTypeString";

        /// <summary>
        /// Differs from Overwrite only in case. The string comparisons here are case-sensitive, so
        /// this names the old action attribute and the parameter that gets deleted, while Overwrite
        /// names the parameter added in its place.
        /// </summary>
        private const string OverWrite = "overWrite";
        protected const string Overwrite = "overwrite";
        private const string DelimitedWithComma = "delimitedWithComma";

        #region Converter

        /// <summary>
        /// This method finds all elements of the type
        /// &lt;action:DataBaseExportAction&gt;
        /// and checks the value of the overWrite attribute.
        /// If it matches, all the relevant parameters will be converted
        /// to the new parameter scheme.
        /// </summary>
        /// <param name="document">The document we are looking at.</param>
        /// <returns>True, if the document has been updated, otherwise false.</returns>
        protected override bool ConvertXaml(XDocument document)
        {
            XName name = GetFullXamlTypeName(actionComponentNamespace, DatabaseExportAction);
            IEnumerable<XElement> actionElements = document.Descendants(name);
            return CreateParametersForDatabaseExport(actionElements);
        }

        protected bool CreateParametersForDatabaseExport(IEnumerable<XElement> actionElements)
        {
            var documentConverted = false;
            // Actions with no overWrite attribute, or with any other value, are skipped. The
            // result is true when at least one action matched, even if its later steps find
            // nothing to change.
            foreach (XElement actionElement in actionElements)
            {
                var overWriteAttribute = actionElement.Attribute(OverWrite);
                if (overWriteAttribute != null)
                {
                    if (overWriteAttribute.Value == AllowNoProperty)
                    {
                        ConvertDatabaseExportAction(actionElement);
                        documentConverted = true;
                    }
                }
            }
            return documentConverted;
        }

        /// <summary>
        /// Finds the &lt;ActionMethodInfo&gt; elements that are children of this action element.
        /// </summary>
        /// <returns>The list of valid &lt;ActionMethodInfo&gt; elements.</returns>
        protected virtual IEnumerable<XElement> FindActionMethodInfos(XElement actionElement)
        {
            XName actionMethodInfoName = GetFullXamlTypeName(actionsReferenceNamespace, ActionMethodInfo);
            return actionElement.Descendants(actionMethodInfoName);
        }

        /// <summary>
        /// Finds the &lt;ActionParameterInfo&gt; elements that are children of this action element.
        /// </summary>
        /// <returns>The list of valid &lt;ActionParameterInfo&gt; elements.</returns>
        protected virtual IEnumerable<XElement> FindActionParameterInfos(XElement actionElement)
        {
            XName actionMethodInfoName = GetFullXamlTypeName(actionsMetaDataNamespace, ActionParameterInfo);
            return actionElement.Descendants(actionMethodInfoName);
        }

        /// <summary>
        /// Attempts to convert the action element from the old Database Export action to the new one.
        /// </summary>
        /// <param name="actionElement">The action element to convert.</param>
        protected virtual void ConvertDatabaseExportAction(XElement actionElement)
        {
            List<XElement> actionParameterInfosElements = null;
            IEnumerable<XElement> actionMethodInfosElements = FindActionMethodInfos(actionElement);

            // Only the first method info whose ParameterName is ObjectName is edited. Every
            // occurrence of the text ObjectName in its ParameterTypeString is removed, so a value
            // such as ObjectNameFoo becomes Foo.
            ReplaceInAttributeValue(ParameterName, ObjectNameParameterName, ParameterTypeStringParameterName, ObjectNameParameterName, string.Empty, actionMethodInfosElements);

            // ToList takes a snapshot, so the delete step can walk the whole list and only
            // afterwards detach the matched element.
            actionParameterInfosElements = FindActionParameterInfos(actionElement).ToList();
            DatabaseExportParameterDelete(ParameterName, OverWrite, actionParameterInfosElements);

            // Queried again because the earlier list still holds the removed overWrite element,
            // and the rename and add steps must see only the parameters that remain.
            actionParameterInfosElements = FindActionParameterInfos(actionElement).ToList();
            // The parameter named AllowNoProperty becomes CSVColumnFilter, and every ObjectName
            // text in its Value attribute becomes LocationColumnName. Because replace text is
            // given, every matching parameter that has a Value attribute is handled, not only the
            // first.
            DatabaseExportParameterNameTransformation(ParameterName, AllowNoProperty, CSVColumnFilter, ObjectNameParameterName, LocationColumnName, actionParameterInfosElements);
            // With no replace text, this overload stops at the first parameter named ObjectName
            // and renames it to LocationColumnName.
            DatabaseExportParameterNameTransformation(ParameterName, ObjectNameParameterName, LocationColumnName, actionParameterInfosElements);
            // Gets the same list, so the copy it appends is not part of it. It does nothing if an
            // overwrite parameter already exists.
            AddOverwriteParameter(actionParameterInfosElements);
        }

        /// <summary>
        /// Replaces text in an attribute of the first element whose attribute has the given value.
        /// </summary>
        private void ReplaceInAttributeValue(string attributeName, string attributeValue, string valueAttributeName, string replace, string replaceWith, IEnumerable<XElement> elements)
        {
            // Stops at the first element whose attribute matches. If that element lacks the value
            // attribute, later matching elements are not examined.
            foreach (XElement element in elements)
            {
                XAttribute attribute = element.Attribute(attributeName);
                if (attribute == null || attribute.Value != attributeValue)
                    continue;

                XAttribute valueAttribute = element.Attribute(valueAttributeName);
                if (valueAttribute == null)
                    return;

                valueAttribute.Value = valueAttribute.Value.Replace(replace, replaceWith);
                return;
            }
        }

        /// <summary>
        /// Removes the parameter with the given name and moves the following parameters one position up.
        /// </summary>
        private void DatabaseExportParameterDelete(string attributeName, string parameterName, IEnumerable<XElement> actionParameterInfosElements)
        {
            bool found = false;
            XElement parameterToRemove = null;
            // Depends on the list order from Descendants: every parameter after the matched one
            // has its Position lowered by one. For example, with overWrite at position 2 followed
            // by parameters at 3 and 4, those become 2 and 3.
            foreach (XElement actionParameterInfoElement in actionParameterInfosElements)
            {
                if (found)
                {
                    DecreasePosition(actionParameterInfoElement);
                }
                else
                {
                    XAttribute attribute = actionParameterInfoElement.Attribute(attributeName);
                    if (attribute != null && attribute.Value == parameterName)
                    {
                        parameterToRemove = actionParameterInfoElement;
                        found = true;
                    }
                }
            }

            if (parameterToRemove != null)
                parameterToRemove.Remove();
        }

        private void DecreasePosition(XElement actionParameterInfoElement)
        {
            XAttribute position = actionParameterInfoElement.Attribute(Position);
            if (position == null)
                return;

            short value;
            // A missing or non-numeric Position is left as it is. There is no lower bound, so 0
            // becomes -1.
            if (!short.TryParse(position.Value, out value))
                return;

            position.Value = (value - 1).ToString();
        }

        private void DatabaseExportParameterNameTransformation(string attributeName, string parameterName, string newParameterName, IEnumerable<XElement> actionParameterInfosElements)
        {
            DatabaseExportParameterNameTransformation(attributeName, parameterName, newParameterName, string.Empty, string.Empty, actionParameterInfosElements);
        }

        private void DatabaseExportParameterNameTransformation(string attributeName, string parameterName, string newParameterName, string replace, string replaceWith, IEnumerable<XElement> actionParameterInfosElements)
        {
            foreach (XElement actionParameterInfoElement in actionParameterInfosElements)
            {
                var actionParameterInfo = actionParameterInfoElement.Attribute(attributeName);
                // The null-conditional yields null when the attribute is missing, and null does
                // not equal a non-null parameterName, so such elements are skipped.
                if (actionParameterInfo?.Value != parameterName)
                    continue;

                actionParameterInfo.Value = newParameterName;

                // With no replace text, the loop ends after the first rename. The same happens
                // when a match has no Value attribute. Otherwise it keeps going and transforms
                // every later match too.
                if (string.IsNullOrEmpty(replace))
                    return;

                XAttribute actionParameterInfoValue = actionParameterInfoElement.Attribute(Value);
                if (actionParameterInfoValue == null)
                    return;

                actionParameterInfoValue.Value = actionParameterInfoValue.Value.Replace(replace, replaceWith);
            }
        }

        /// <summary>
        /// Adds the overwrite parameter, copied from an existing parameter, unless it is already there.
        /// </summary>
        private void AddOverwriteParameter(IEnumerable<XElement> actionParameterInfosElements)
        {
            // The check is case-sensitive, so a parameter still named overWrite does not count as
            // overwrite.
            if (actionParameterInfosElements.Any(element => element.Attribute(ParameterName) != null && element.Attribute(ParameterName).Value == Overwrite))
                return;

            foreach (XElement actionParameterInfoElement in actionParameterInfosElements)
            {
                XAttribute attribute = actionParameterInfoElement.Attribute(ParameterName);
                if (attribute != null && attribute.Value == DelimitedWithComma)
                {
                    // Only the first delimitedWithComma parameter is cloned. If there is none, no
                    // overwrite parameter is added.
                    AddParameterCopy(actionParameterInfoElement);
                    return;
                }
            }
        }

        private void AddParameterCopy(XElement actionParameterInfoElement)
        {
            // The copy constructor clones the attributes and child nodes, so the new parameter
            // keeps the source's value layout, which SetBoolElementValue then edits.
            XElement newParameter = new XElement(actionParameterInfoElement);
            XAttribute parameterName = newParameter.Attribute(ParameterName);
            if (parameterName == null)
                return;

            parameterName.Value = Overwrite;

            XAttribute position = newParameter.Attribute(Position);
            if (position == null)
                return;

            // The bool is set on the copy only. If a later check fails, the copy is never attached
            // and the document stays unchanged.
            SetBoolElementValue(newParameter, true);

            short value;
            if (!short.TryParse(position.Value, out value))
                return;

            // For example, a delimitedWithComma parameter at Position 3 yields an overwrite copy
            // at Position 4. The sum is computed as int, so 32767 gives 32768 rather than
            // wrapping.
            position.Value = (value + 1).ToString();

            if (actionParameterInfoElement.Parent == null)
                return;

            // Add appends the copy as the parent's last child, not directly after the source
            // element. Only once the copy is attached is the source's Value attribute set to
            // False.
            actionParameterInfoElement.Parent.Add(newParameter);
            UpdateCopiedParameter(actionParameterInfoElement);
        }

        private void UpdateCopiedParameter(XElement actionParameterInfoElement)
        {
            XAttribute attribute = actionParameterInfoElement.Attribute(Value);
            if (attribute == null)
                return;

            // bool.ToString gives False with a capital F, the same text as bool.FalseString.
            attribute.Value = false.ToString();
        }

        protected void SetBoolElementValue(XElement newXElement, bool value)
        {
            // Relies on a fixed layout: the second child node holds the value and its second child
            // holds the bool. Any other shape leaves the copy unchanged.
            XElement valueElement = newXElement.FirstNode?.NextNode as XElement;
            if (valueElement == null)
                return;

            XElement boolElement = valueElement.FirstNode?.NextNode as XElement;
            if (boolElement == null)
                return;

            boolElement.Value = value ? bool.TrueString : bool.FalseString;
        }

        #endregion Converter
    }
}
