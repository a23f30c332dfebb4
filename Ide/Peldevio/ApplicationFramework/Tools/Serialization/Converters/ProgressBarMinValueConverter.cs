/*
 * Finds the first ProgressBar element in the avares namespace and takes the first
 * LinearGradientBrush descendant beneath it, matched by local name in any namespace. A negative
 * numeric Value attribute on that element is replaced with the text "{Binding Value}". The method
 * returns false when either element or the attribute is missing, or when the value is not a
 * negative number.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Linq;
    using System.Xml.Linq;

    [XmlConverterVersion("2.52.7")]
    public class ProgressBarMinValueConverter : XmlConverter
    {
        private const string ProgressBarControlName = "ProgressBar";

        private static readonly XNamespace ProgressBarControlNamespace = "avares://CommonControlResource/Assets/Icons/ProgressBar";

        #region Overridden methods

        protected override bool ConvertXaml(XDocument document)
        {
            return ChangeMinValue(document);
        }

        #endregion

        #region Private methods

        private static bool ChangeMinValue(XDocument document)
        {
            var progressBar = GetProgressBar(document);
            if (progressBar == null)
            {
                return false;
            }

            var currentMinValue = progressBar.Attribute("Value") ?? null;

            if (currentMinValue == null)
            {
                return false;
            }

            // Example: Value="-5" is replaced, while "0", "20" and non-numeric text are left
            // alone; parsing follows the current culture.
            if (double.TryParse(currentMinValue.Value, out var value) == false || value >= 0)
            {
                return false;
            }

            currentMinValue.Value = "{Binding Value}";
            return true;
        }
        #endregion

        private static XElement GetProgressBar(XContainer document)
        {
            // Only the first ProgressBar in the document is examined, so later ones are never
            // converted.
            var progressBar = document.Descendants(ProgressBarControlNamespace + ProgressBarControlName).FirstOrDefault();

            if (progressBar == null)
            {
                return null;
            }

            return progressBar.Descendants().FirstOrDefault(x => x.Name.LocalName == "LinearGradientBrush");
        }
    }
}
