using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Tools.Action;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converts the GenerateReportAction using XML data within the Configuration folder
    /// </summary>
    [XmlConverterVersionAttribute("2.40.40080")]
    public class XmlGenerateReportActionConverterV1 : XmlConverter
    {
        /// <summary>
        /// The ActionParameterInfo type name
        /// </summary>
        public const string ActionParameterInfoTypeName = "ActionParameterInfo";

        /// <summary>
        /// The GenerateReportAction Namespace
        /// </summary>
        public const string ActionNamespace = "Peldevio.ApplicationFramework.Tools.Action";

        /// <summary>
        /// The ToolsAssembly
        /// </summary>
        public const string ToolsAssemblyName = "Tools";
        
        /// <summary>
        /// The MethodInfo
        /// </summary>
        public const string ActionMethodInfoTypeName = "ActionMethodInfo";

        /// <summary>
        /// The Name node
        /// </summary>
        public const string NameNode = "Name";

        /// <summary>
        /// The Value node
        /// </summary>
        public const string ValueNode = "Value";

        /// <summary>
        /// The ParameterName attribute
        /// </summary>
        public const string ParameterName = "ParameterName";

        /// <summary>
        /// The Position attribute
        /// </summary>
        public const string Position = "Position";

        /// <summary>
        /// The ParameterTypeString attribute
        /// </summary>
        public const string ParameterTypeString = "ParameterTypeString";

        /// <summary>
        /// The Name of the 'Generate Report' Action
        /// </summary>
        public const string GenerateReportActionName = "GenerateReport";

        /// <summary>
        /// The name of the primitive value type annotation
        /// </summary>
        public const string PrimitiveValueAttributeName = "primitive.value";

        /// <summary>
        /// The name of the 'GenerateReportAction' Parameter
        /// </summary>
        public const string GenerateReportParameter = "generateReportAction";

        /// <summary>
        /// The reportName Parameter
        /// </summary>
        public const string ReportNameParameter = "reportName";

        /// <summary>
        /// The File name Parameter
        /// </summary>
        public const string DestinationPathParameter = "destinationPath";

        /// <summary>
        /// The File Directory Parameter
        /// </summary>
        public const string FileDirectoryParameter = "fileDirectory";

        /// <summary>
        /// The display name of the 'Generate report' action
        /// </summary>
        private const string GenerateReportDisplayName = "Generate report";

        /// <summary>
        /// The Action element name
        /// </summary>
        private const string ActionElementName = "Action";

        /// <summary>
        /// The GlobalDataItems element name
        /// </summary>
        private const string GlobalDataItemsElementName = "GlobalDataItems";

        /// <summary>
        /// The third file parameter positions
        /// </summary>
        private readonly List<string> thirdFileParameterPositions = new List<string>
        {
            ReportNameParameter,
            FileDirectoryParameter,
            "Name",
            DestinationPathParameter
        };
        
        /// <summary>
        /// The TagName
        /// </summary>
        private const string TagName = "TagName";

        /// <summary>
        /// The actionSetElement which references the global data items
        /// </summary>
        private XElement actionSetElement;

        /// <summary>
        /// This method is called to convert the data within the Configuration folder
        /// </summary>
        /// <param name="folderPath">The config folder path</param>
        /// <param name="document">The current document</param>
        /// <returns>if the conversion is successful or not</returns>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            // Declared once outside the loop and reassigned for each Generate Report action
            // element.
            XElement tagNameElement;
            string tagName;
            XElement parametersElement;

            // All Generate Report actions are searched for under GlobalDataItems, so a document
            // without that element is reported as not converted and left unchanged.
            actionSetElement = document.Root?.Element(GlobalDataItemsElementName);

            if (actionSetElement == null)
            {
                return false;
            }

            // Only GenerateReport elements whose system type attribute equals XamlConverter.Action
            // are visited.
            foreach (XElement node in GetGenerateReportActionElements())
            {
                // First() throws if a matched action has no TagName element, which stops the
                // conversion of the whole document.
                tagNameElement = FindElements(node, "Peldevio.ApplicationFramework.Tools", "TagName", "TagName").First();

                // The tag name stored in primitive.value becomes the value of the new
                // generateReportAction parameter further down.
                tagName = tagNameElement.Attribute("primitive.value").Value;

                // An empty tag name returns false at once, so actions earlier in the loop keep
                // their changes while later ones are not visited.
                if (tagName == string.Empty)
                {
                    return false;
                }

                // The "{{" and "}}" sequences are stripped; any other characters stay in the
                // value.
                tagName = tagName.Replace("{{", string.Empty).Replace("}}", string.Empty);
                // The tag name now lives only in the generateReportAction parameter, so the
                // TagName element is cleared here.
                tagNameElement.SetAttributeValue("primitive.value", string.Empty);

                // Parameters are collected under a "Parameters-Grid" child of the TagName element,
                // which is created on first use.
                parametersElement = GetParameterElement(tagNameElement);

                // generateReportAction is always added at position 0, even when such a parameter
                // is already present.
                parametersElement.Add(GetScriptParameterElement(0, "generateReportAction", typeof(GenerateReportAction), tagName));
                // Neither "ActionParameterInfo" nor "TagName" is in thirdFileParameterPositions,
                // so IndexOf gives -1 and each is stored with position -1.
                unifiedParameters(parametersElement, "ActionParameterInfo", typeof(string), "");
                unifiedParameters(parametersElement, "TagName", typeof(string), "");

                // A parameter already at position "3" selects FileDirectory.Custom below,
                // otherwise FileDirectory.Project. Any parameter element without a Position
                // attribute throws a NullReferenceException here.
                bool hasBoolIndexes = (parametersElement.Nodes().OfType<XElement>().Any(x => x.Attribute("Position").Value == "3"));
                // "FileDirectory" differs in case from the list entry "fileDirectory", so IndexOf
                // returns -1 and the parameter is placed at position -1.
                unifiedParameters(parametersElement, "FileDirectory", typeof(Peldevio.ApplicationFramework.Interfaces.FileDirectory), !hasBoolIndexes ? Peldevio.ApplicationFramework.Interfaces.FileDirectory.Project.ToString() : Peldevio.ApplicationFramework.Interfaces.FileDirectory.Custom.ToString());
            }

            return true;
        }
        
        /// <summary>
        /// The get grid or default parameter element.
        /// </summary>
        /// <param name="element">element.</param>
        /// <returns>parameter element.</returns>
        private static XElement GetParameterElement(XElement element)
        {
            // This finds only a direct child; a "Parameters-Grid" nested deeper is not reused.
            XElement paramElement = element.Element("Parameters-Grid");

            if (paramElement == null)
            {
                paramElement = new XElement("Parameters-Grid");
                element.Add(paramElement);
            }

            return paramElement;
        }

        /// <summary>
        /// Updates the position of an existing parameter, or adds the parameter if it does not exist
        /// </summary>
        /// <param name="parameters">generate report parameters</param>
        /// <param name="parameterName">current parameter being checked</param>
        /// <param name="type">parameter type</param>
        /// <param name="value">parameter value includes primitive.value</param>
        private void unifiedParameters(XElement parameters, string parameterName, Type type, string value = "")
        {
            int index;
            index = thirdFileParameterPositions.IndexOf(parameterName);

            // The match compares the ParameterName attribute against the parameter name.
            // SingleOrDefault throws if more than one element matches.
            XElement currentPosition = parameters
                                    .Nodes()
                                    .OfType<XElement>()
                                    .SingleOrDefault(x => x.Attribute("ParameterName").Value == parameterName);

            if (currentPosition != null)
            {
                // An existing entry is only moved to its list index; its type and value are kept.
                currentPosition.Attribute("Position").Value = index.ToString();
            }
            else
            {
                // A name missing from thirdFileParameterPositions is added with position -1.
                parameters.Add(GetScriptParameterElement(index, parameterName, type, value));
            }
        }

        /// <summary>
        /// The get script parameter method returns a script parameter element.
        /// </summary>
        /// <param name="position">parameter position.</param>
        /// <param name="parameterName">parameter name.</param>
        /// <param name="parameterType">parameter type.</param>
        /// <param name="value">parameter value.</param>
        /// <returns>script parameter element.</returns>
        private XElement GetScriptParameterElement(int position, string parameterName, Type parameterType, string value)
        {
            // The parameter is written as an Object element typed ActionParameterInfo, with its
            // value held as a nested Object typed string inside a Value element.
            XElement parameterElement = PeldevioActionTypeConverter(typeof(ActionParameterInfo));
            parameterElement.SetAttributeValue("Position", position);
            parameterElement.SetAttributeValue("ParameterName", parameterName);
            parameterElement.SetAttributeValue("ParameterTypeString", parameterType.AssemblyQualifiedName);
            // The parameter element itself carries an empty primitive.value; the real value goes
            // on the nested string object.
            parameterElement.SetAttributeValue("primitive.value", string.Empty);

            XElement objectElement = PeldevioActionTypeConverter(typeof(string));
            XElement valueElement = new XElement("Value");
            objectElement.Add(PrimitiveValueAttribute(value));
            valueElement.Add(objectElement);
            parameterElement.Add(valueElement);

            return parameterElement;
        }

        /// <summary>
        /// The PELDEVIO action type converted method.
        /// </summary>
        /// <param name="peldevioType">action type.</param>
        /// <returns>converted XElement.</returns>
        private XElement PeldevioActionTypeConverter(Type peldevioType)
        {
            // TypeArguments is qualified with the XAML activities namespace, so the serializer
            // reads it as the generic type argument.
            XNamespace defaultNamespace = "http://schemas.microsoft.com/netfx/2009/xaml/activities";
            var reportActionType = new XElement("Object");
            reportActionType.Add(new XAttribute(defaultNamespace + "TypeArguments", peldevioType.FullName + ", " + peldevioType.Assembly.FullName));
            return reportActionType;
        }

        /// <summary>
        /// The primitive value attribute method.
        /// </summary>
        /// <param name="value">value.</param>
        /// <returns>value attribute.</returns>
        private XAttribute PrimitiveValueAttribute(object value)
        {
            return new XAttribute("primitive.value", value);
        }

        /// <summary>
        /// Returns the Generate Report action elements
        /// </summary>
        /// <returns>The Generate Report action elements</returns>
        private IEnumerable<XElement> GetGenerateReportActionElements()
        {
            return FindElements(actionSetElement, GenerateReportDisplayName, ActionElementName, GenerateReportActionName).Where(el => el.Attribute(XamlConverter.SystemTypeAttribute).Value == XamlConverter.Action);
        }
    }
}
