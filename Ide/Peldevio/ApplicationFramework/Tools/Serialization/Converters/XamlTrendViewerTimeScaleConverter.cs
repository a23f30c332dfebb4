using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Runs as an XAML converter tagged with the version in the attribute; it clamps trend viewer
    /// time-scale major tick counts above 30 down to 30.
    /// </summary>
    [XmlConverterVersion("2.45.10268")]
    class XamlTrendViewerTimeScaleConverter : XamlConverter
    {
        public const string ControlName = "Peldevio.ApplicationFramework.Controls.Trend";

        public const string AssemblyName = "Controls";

        public const string ViewerElementName = "TrendViewer";
        public const string TimeScaleElementName = "TimeScaleMajorTickCount";

        protected override bool ConvertXaml(XDocument document)
        {
            return UpgradeTrendViewerControls(document);
        }

        private bool UpgradeTrendViewerControls(XDocument document)
        {
            // Matches TrendViewer elements by their full XAML type name built from control
            // namespace and assembly, so same-named elements of other types are ignored.
            var trendViewerUnits = document.Descendants(GetFullXamlTypeName(ViewerElementName, ControlName, AssemblyName)).ToList();

            // if there were no Trend Viewer controls, return false as we dont need to convert anything
            if (!trendViewerUnits.Any())
                return false;

            var converted = false;

            // for each viewer, change the properties as needed
            foreach (var trendViewerUnit in trendViewerUnits)
            {
                // Loop through the attributes, find the major tick count, and update it
                // Only an update is performed if the value is greater than 30 since default value is 30
                converted|=changeTrendViewerTimeScaleAttribute(trendViewerUnit);
            }
            return converted;
        }

        private bool changeTrendViewerTimeScaleAttribute(XElement document)
        {
            // Any such attribute whose value is not an integer makes int.Parse throw, which aborts
            // the whole conversion. Values of 30 or less are left as they are.
            var majAttribute = document.Attributes().Any(elementAttribute => elementAttribute.Name.LocalName.Equals(TimeScaleElementName) &&
                                                                             int.Parse(elementAttribute.Value) > 30);
            if (!majAttribute)
                return false;
            // Sets the first attribute with this local name, which is the same one that passed the
            // check above when only one exists; for example 45 becomes "30".
            document.Attributes().FirstOrDefault(elementAttribute => elementAttribute.Name.LocalName.Equals(TimeScaleElementName)).SetValue("30");
            return true;
        }
    }
}
