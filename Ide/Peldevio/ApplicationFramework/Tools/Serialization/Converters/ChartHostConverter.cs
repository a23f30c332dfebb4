/*
 * Moves chart host content to the chart control types. When a document contains chart host
 * elements, it removes from the screen window element the attribute named after their namespace
 * prefix. It then does the same for the prefix of the first host's series. Finally it calls
 * ChangeElementType for the chart host, labels list and series types, using the chart namespace
 * and the Controls assembly name. A document with no chart host is returned unchanged with false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Chart;
using Peldevio.ApplicationFramework.Controls.Screen;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.51.00001")]
    public class ChartHostConverter : XamlConverter
    {
        #region Fields

        private const string ChartNamespace = "Peldevio.ApplicationFramework.Controls.Chart";
        private const string LabelsListName = "LabelsList";
        private const string ChartHostName = "ChartHost";
        private const string ControlsAssemblyName = "Controls";
        private const string ControlsCfAssemblyName = "ControlsCF";
        private const string SeriesName = "Series";

        private readonly XName CHART_HOST_ELEMENT = GetFullXamlTypeName("xaml_Visual_Controls_Chart_ChartHost_Host_Name", "xaml_Visual_Controls_Chart_ChartHost_Host_Namespace", "xaml_Visual_Controls_Chart_ChartHost_Host_Assembly");

        private readonly XName CHART_SERIES_ELEMENT = GetFullXamlTypeName("xaml_Visual_Controls_Chart_ChartHost_Host_Name", "xaml_Visual_Controls_Chart_Series_Dataset_Namespace", "xaml_Visual_Controls_Chart_Series_Dataset_Assembly");

        /// <summary>
        /// The prefix attributes are looked up in this namespace on the window element. The
        /// attribute removed is the one in this namespace whose local name equals the prefix.
        /// </summary>
        private static readonly XNamespace XamlNamespaceForRootSdk = "http://schemas.peldevio.com/ApplicationFramework/2011/Controls";
        private static readonly XName WindowSettingsElementName = GetFullXamlTypeName(typeof(ScreenWindow));

        #endregion Fields

        #region Protected

        protected override bool ConvertXaml(XDocument document)
        {
            var chartHostElements = document.Descendants(CHART_HOST_ELEMENT).ToList();
            if (!chartHostElements.Any())
                return false;

            // Only the first chart host sets the prefix. GetPrefixOfNamespace returns the prefix
            // declared in scope for that element's namespace.
            string nsPrefix = chartHostElements[0].GetPrefixOfNamespace(chartHostElements[0].Name.NamespaceName);
            RemoveControlsAssemblyWinKit(document, nsPrefix);

            // Series are searched only inside the first chart host, so series in other hosts add
            // no prefix.
            var seriesElements = chartHostElements[0].Descendants(CHART_SERIES_ELEMENT).ToList();
            if (seriesElements.Any())
            {
                nsPrefix = seriesElements[0].GetPrefixOfNamespace(seriesElements[0].Name.NamespaceName);
                RemoveControlsAssemblyWinKit(document, nsPrefix);
            }

            // Once a chart host has been found, the method returns true whether or not these type
            // changes matched anything.
            ChangeElementType(ChartNamespace, ControlsAssemblyName, ChartHostName, typeof(ChartHost), document);
            ChangeElementType(ChartNamespace, ControlsAssemblyName, LabelsListName, typeof(LabelsList), document);
            ChangeElementType(ChartNamespace, ControlsAssemblyName, SeriesName, typeof(Series), document);

            return true;
        }

        #endregion Protected

        #region Private

        /// <summary>
        /// Only the first screen window element in document order is changed. Returns false only
        /// when there is no such element, and the caller ignores the result.
        /// </summary>
        private bool RemoveControlsAssemblyWinKit(XDocument document, string nsPrefix)
        {
            var windowSettingsElement = document.Descendants(WindowSettingsElementName).FirstOrDefault();

            if (windowSettingsElement == null)
            {
                return false;
            }
            if (!UpdateAssemblyToControlCfFromXmlnsDefinition(windowSettingsElement, XamlNamespaceForRootSdk, nsPrefix))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A missing attribute is not treated as a failure. The method returns true in every case,
        /// and nothing is removed when there is no attribute.
        /// </summary>
        private static bool UpdateAssemblyToControlCfFromXmlnsDefinition(XElement element, XNamespace xNamespace, string controlsAssemblyNameSpacePrefix)
        {
            var attribute = element.Attribute(xNamespace + controlsAssemblyNameSpacePrefix);
            if (attribute != null)
            {
                attribute.Remove();
            }
            return true;
        }

        #endregion Private
    }
}
