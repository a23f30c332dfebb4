/*
 * Rewrites ribbon header elements in a Xaml document. Each PrimitiveGroupHeader whose Header
 * attribute holds one of two old texts is renamed "Show History". Its first nested Parameter
 * element is renamed "Trend" and receives a new FilterInfo parameter. ConvertXaml reports true
 * only when at least one header matched.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Contains logic for converting an XML file containing Xaml into one that is serializable
    /// by one version into another.
    /// </summary>
    [XmlConverterVersion("1.20.386")]
    public class XamlTrendActionsConverter : XamlConverter
    {
        /// <summary>
        /// Header texts that trigger a rewrite; ReplaceText compares against this same literal to
        /// pick the value to add.
        /// </summary>
        private const string AckSampleListCtrlText = "Show Trend History";
        private const string AckToggleBtnText = "End History Mode";

        /// <inheritdoc/>
        protected override bool ConvertXaml(XDocument document)
        {
            return this.AckSampleListCtrlInParserFeatureMode(document);
        }

        private bool AckSampleListCtrlInParserFeatureMode(XDocument document)
        {
            XName acknowledgmentToolName = GetFullXamlTypeName("Peldevio.ApplicationFramework.Controls.RibbonPrimitives", "Ribbon", "PrimitiveGroupHeader");
            var acknowledgmentTools = document.Descendants(acknowledgmentToolName).ToList();

            // With no header elements in the document, nothing is changed and false is returned.
            if (acknowledgmentTools.Count == 0)
            {
                return false;
            }

            bool replacedText = false;
            foreach (var acknowledgmentTool in acknowledgmentTools)
            {
                var headerAttribute = acknowledgmentTool.Attribute("Header");
                if (headerAttribute == null)
                {
                    continue;
                }

                // Headers with any other text are left untouched.
                if (headerAttribute.Value != AckSampleListCtrlText && headerAttribute.Value != AckToggleBtnText)
                {
                    continue;
                }

                this.ReplaceText(acknowledgmentTool);
                replacedText = true;
            }

            return replacedText;
        }

        private void ReplaceText(XElement element)
        {
            // The old text is read before it is overwritten, because it decides which value is
            // added below.
            string headerText = element.Attribute("Header").Value;
            element.Attribute("Header").Value = "Show History";

            // When no nested Parameter exists, only the header is renamed, but the caller still
            // counts the element as replaced.
            XElement parameter = this.RetrieveParameter(element, "Trend");
            if (parameter == null)
            {
                return;
            }

            // For example, "Show Trend History" adds ShowTrend and "End History Mode" adds
            // FreezeTrends.
            if (headerText == "Show Trend History")
            {
                this.AddParameter(parameter, "ShowTrend");
            }
            else
            {
                this.AddParameter(parameter, "FreezeTrends");
            }
        }

        private XElement RetrieveParameter(XElement element, string parameterName)
        {
            XName parameterToolName = GetFullXamlTypeName("Peldevio.ApplicationFramework.Tools.CommandLibrary", "ToolCommandParameter", "Parameter");
            // Both cases land in the catch: First throws when no Parameter descendant exists, and
            // setting Value throws when the ParameterName attribute is missing. Either way the
            // method returns null.
            try
            {
                var parameterTool = element.Descendants(parameterToolName).First();
                parameterTool.Attribute("ParameterName").Value = parameterName;
                return parameterTool;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void AddParameter(XElement element, string parameterValue)
        {
            XName parameters = GetFullXamlTypeName("Peldevio.ApplicationFramework.Tools.CommandLibrary", "ToolCommandParameter", "Parameters");
            XName parameter = GetFullXamlTypeName("Peldevio.ApplicationFramework.Tools.CommandLibrary", "ToolCommandParameter", "Parameter");
            XName param = GetFullXamlTypeName("Peldevio.ApplicationFramework.Tools.CommandLibrary", "ToolCommandParameter", "CommandParameter");

            // Builds the chain Parameters > CommandParameter > Parameter and appends it as the
            // last child of the element passed in.
            XElement parametersElement = new XElement(parameters);
            element.Add(parametersElement);
            XElement paramElement = new XElement(param);
            parametersElement.Add(paramElement);
            XElement parameterElement = new XElement(parameter);
            paramElement.Add(parameterElement);

            // ToolTip and ParameterValue both carry the same string, while ParameterName is fixed
            // to FilterInfo.
            parameterElement.SetAttributeValue("ToolTip", parameterValue);
            parameterElement.SetAttributeValue("ParameterName", "FilterInfo");
            parameterElement.SetAttributeValue("ParameterValue", parameterValue);
            parameterElement.SetAttributeValue("ValueType", "String");
        }

    }
}
