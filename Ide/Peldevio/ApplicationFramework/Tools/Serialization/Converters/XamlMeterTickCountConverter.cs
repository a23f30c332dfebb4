/*
 * Scans a XAML document for RadialMeter, LinearMeter and CommonScale elements and corrects their
 * major and minor tick-count attributes. A correction is written whenever Between, given fixed
 * bounds, yields a different number from the stored one. Each type name is resolved to its full
 * XAML name and every matching element is visited. VerifyTick does the parsing and writing for
 * each attribute, and ConvertXaml reports whether any attribute was rewritten.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Controls.Controls;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersionAttribute("2.47.20000")]
    public class XamlMeterTickCountConverter : XamlConverter
    {
        private const string MeterNamespace = "Peldevio.ApplicationFramework.Controls.Controls";
        private const string MeterAssembly = "Controls";
        private readonly string[] MeterTypes;

        protected override bool ConvertXaml(XDocument document)
        {
            return VerifyMajorMinorTickCount(document);
        }

        private bool VerifyMajorMinorTickCount(XDocument doc)
        {
            // Corrupted CommonScales can crash the serializer.
            // Verify that they are not corrupt, and fix them if they are.
            bool changed = false;

            foreach (var type in MeterTypes)
            {
                var xName = GetFullXamlTypeName(MeterNamespace, MeterAssembly, type);
                var meters = doc.Descendants(xName).ToList();

                foreach (var meter in meters)
                {
                    // Both checks run for every meter, and changed is never reset. A single
                    // correction anywhere therefore makes the whole conversion report a change.
                    if(VerifyMajorTick(meter))
                        changed = true;
                    if(VerifyMinorTick(meter))
                        changed = true;
                }
            }
            return changed;
        }

        private static bool VerifyMinorTick(XElement meter)
        {
            return VerifyTick(meter.Attribute(Meter.MinorTickCountProperty.Name), 0, 100);
        }

        private static bool VerifyMajorTick(XElement meter)
        {
            // The major tick count is checked with bounds 2 and 100, while the minor count uses a
            // lower bound of 0.
            return VerifyTick(meter.Attribute(Meter.MajorTickCountProperty.Name), 2, 100);
        }

        private static bool VerifyTick(XAttribute attribute, int lo, int hi)
        {
            int tickCount;

            // A missing attribute, or a value that does not parse as an integer, is left as it is
            // and counts as no change.
            if (attribute?.Value == null || !int.TryParse(attribute.Value, out tickCount))
                return false;

            var corrected = tickCount.Between(lo, hi);
            if (corrected == tickCount)
                return false;

            attribute.Value = corrected.ToString();
            return true;
        }

        public XamlMeterTickCountConverter()
        {
            MeterTypes = new[] {"RadialMeter", "LinearMeter", "CommonScale"};
        }
    }
}
