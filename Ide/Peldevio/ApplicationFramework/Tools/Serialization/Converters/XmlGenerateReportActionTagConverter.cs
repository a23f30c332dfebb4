/*
 * Converts action data items in a designer document into "Generate report" actions. The document
 * must have a GlobalDataItems element whose root name refers to the global controller. Each
 * matching tag is renamed, and its parameter list is reshaped into four parameters:
 * generateReportAction, which carries the old action name with spaces removed, then reportName,
 * destinationPath and fileDirectory. ConvertDesigner stores GlobalDataItems in a field that
 * TagsComponentExists and GetActionDataItemElements read. New parameters are built by
 * CreateParameter from type elements, and SetParameterElementIfMissing either adds a parameter or
 * renumbers the one already present.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.22.10429")]
    public class XmlGenerateReportActionTagConverter : XmlConverter
    {
        public const string ActionParameterInfoTypeName = "ActionParameterInfo";
        public const string ActionNamespace = "Peldevio.ApplicationFramework.Tools.Action";
        public const string ToolsAssemblyName = "Tools";
        public const string ActionMethodInfoTypeName = "ActionMethodInfo";
        public const string NameNode = "Name";
        public const string ValueNode = "Value";
        public const string ParameterName = "ParameterName";
        public const string Position = "Position";
        public const string ParameterTypeString = "ParameterTypeString";
        public const string GenerateReportActionName = "GenerateReport";
        public const string PrimitiveValueAttributeName = "primitive.value";
        public const string GenerateReportParameter = "generateReportAction";
        public const string ReportNameParameter = "reportName";
        public const string DestinationPathParameter = "destinationPath";
        public const string FileDirectoryParameter = "fileDirectory";

        /// <summary>
        /// The index in this list becomes a parameter's Position: generateReportAction 0,
        /// reportName 1, destinationPath 2, fileDirectory 3.
        /// </summary>
        private readonly List<string> parameterOrder = new List<string>
        {
            GenerateReportParameter,
            ReportNameParameter,
            DestinationPathParameter,
            FileDirectoryParameter
        };

        const string generateReportTag = "Generate report";
        const string globalDataItemName = "GlobalDataItems";
        const string TagName = "TagName";

        /// <summary>
        /// Assigned at the start of each ConvertDesigner call and read by TagsComponentExists and
        /// GetActionDataItemElements, so neither may run before that assignment.
        /// </summary>
        XElement globalDataItemsElement;
        bool TagsComponentExists
        {
            get
            {
                // Substring test: any root name containing the GlobalController type name counts,
                // and a missing attribute yields null, which is not true.
                var tagRootNameAttribute = globalDataItemsElement.Attribute(XName.Get(Tag.RootNameAttributeName, Tag.NamespaceUri));
                if (tagRootNameAttribute?.Value.Contains(typeof(GlobalController).Name) == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <inheritdoc/>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            globalDataItemsElement = document.Root?.Element(globalDataItemName);
            if (globalDataItemsElement == null || !TagsComponentExists)
            {
                return false;
            }

            //Iterates through all the tags
            foreach (var tagElement in GetActionDataItemElements())
            {
                // First throws when the tag has no such properties element.
                var actionNameElement = FindElements(tagElement, "tenderNode", "Properties", ActionNamespace).First();
                var actionName = actionNameElement.Attribute(TagName).Value;

                // A tag already named "Generate report" ends the whole pass with false; tags
                // rewritten earlier in the loop stay rewritten in the document.
                if (actionName == generateReportTag)
                {
                    return false;
                }

                // For example "Print Report" becomes "PrintReport", the value stored in the
                // generateReportAction parameter.
                actionName = actionName.Replace(" ", string.Empty); //remove all occurrences of space

                actionNameElement.SetAttributeValue(TagName, generateReportTag);
                var parametersElement = GetParametersElement(actionNameElement);

                // Added without checking for an existing generateReportAction parameter; the next
                // two calls add reportName and destinationPath only when absent, and otherwise
                // move them to positions 1 and 2.
                parametersElement.Add(CreateParameter(0, GenerateReportParameter, typeof(GenerateReportAction), actionName)); //create generateReportAction parameter
                SetParameterElementIfMissing(parametersElement, ReportNameParameter, typeof(string), ""); //create reportName parameter
                SetParameterElementIfMissing(parametersElement, DestinationPathParameter, typeof(string), ""); //create destinationPath parameter

                // Runs after the renumbering above, so a Position of "3" comes from a parameter
                // that was already there: then ApplicationFolder is the default, otherwise Data.
                // Every child element must carry a Position attribute here.
                var fileDirectoryParameter = parametersElement.Nodes().OfType<XElement>().Any(x => x.Attribute(Position).Value == "3")
                                          ? FileDirectory.ApplicationFolder.ToString()
                                          : FileDirectory.Data.ToString();

                SetParameterElementIfMissing(parametersElement, FileDirectoryParameter, typeof(FileDirectory), fileDirectoryParameter); // create FileDirectory parameter
            }

            return true;
        }

        void SetParameterElementIfMissing(XElement parametersElement, string parameterName, Type type, string defaultValue = "")
        {
            // Matched by ParameterName; SingleOrDefault throws when two parameters share the name,
            // and every child needs a ParameterName attribute.
            XElement parameterElement = parametersElement.Nodes().OfType<XElement>().SingleOrDefault(x => x.Attribute(ParameterName).Value == parameterName);
            int parameterPosition = parameterOrder.IndexOf(parameterName);

            if (parameterElement == null)
            {
                parametersElement.Add(CreateParameter(parameterPosition, parameterName, type, defaultValue));
            }
            else
            {
                // An existing parameter keeps its value; only its position is realigned.
                parameterElement.Attribute(Position).Value = parameterPosition.ToString();
            }
        }

        XElement CreateParameter(int position, string parameterName, Type type, string defaultValue)
        {
            // ParameterTypeString records the declared type, but the value below is always wrapped
            // in a string-typed element holding defaultValue.
            XElement parameter = CreateTypeElement(typeof(ActionParameterInfo));

            parameter.SetAttributeValue(Position, position);
            parameter.SetAttributeValue(ParameterName, parameterName);
            parameter.SetAttributeValue(ParameterTypeString, type.AssemblyQualifiedName);
            parameter.SetAttributeValue(NameNode, string.Empty);

            var valueElement = CreateTypeElement(typeof(string));
            XElement primitiveValueAttributeElement = new XElement(ValueNode);

            valueElement.Add(CreateValueAttribute(defaultValue));
            primitiveValueAttributeElement.Add(valueElement);
            parameter.Add(primitiveValueAttributeElement);

            return parameter;
        }

        private XElement CreateTypeElement(Type type)
        {
            var ns = XNamespace.Get(SystemNamespaceUri);
            var element = new XElement("Type");
            // The Name attribute sits in the system namespace and joins the type's full name and
            // its assembly's full name with Comma.
            element.Add(new XAttribute(ns + "Name", type.FullName + Comma + type.Assembly.FullName));
            return element;
        }

        XAttribute CreateValueAttribute(object value)
        {
            return new XAttribute(PrimitiveValueAttributeName, value);
        }

        /// <summary>
        /// Get the action data item tags.
        /// </summary>
        /// <returns>Enumerable of XElement - the action data item tags.</returns>
        IEnumerable<XElement> GetActionDataItemElements()
        {
            // Check if have any action data items, return empty enumerable if none
            if (globalDataItemsElement.Element(TagName) is null)
            {
                // With no TagName child under GlobalDataItems the loop in ConvertDesigner runs
                // zero times, so that method still returns true.
                return Array.Empty<XElement>();
            }
            // Keeps only action-typed property owners whose IsInternalIdName attribute equals
            // TrueString.
            return FindElements(globalDataItemsElement, Tag.PropertyOwnerName, Tag.TypeName, ActionNamespace).Where(x => x.Attribute(Tag.IsInternalIdName).Value == TrueString);
        }

        static XElement GetParametersElement(XElement tagElement)
        {
            XElement parameterElement = tagElement.Element(Parameters);
            if (parameterElement is null)
            {
                // Appending an empty Parameters element when none exists means callers can always
                // add children to the returned element.
                parameterElement = new XElement(Parameters);
                tagElement.Add(parameterElement);
            }
            return parameterElement;
        }
    }
}
