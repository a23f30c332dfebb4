using System.Linq;
using System.Xml.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converts the Audit Trail project design file to the enable cyclic logging default settings conversion,
    /// i.e removes CyclicLogging tag when value is set to true and adds the tag with value false when it is missing.
    /// This converter is used for changing the xml dom of the application based on changes done to the design time properties in Audit Trail type.
    /// </summary>
    [XmlConverterVersion("2.22.10111")]
    public class XmlAuditTrailWithNewDefaultSettingForCyclicLoggingConverter : XmlConverter
    {
        internal const string CyclicLogging = "CyclicLogging";
        private const string AuditTrail = "Peldevio.ApplicationFramework.Tools.AuditTrail.AuditTrail";

        /// <summary>
        /// An explicit "True" is removed and a missing attribute becomes "False", so absence now
        /// means true and old projects keep cyclic logging off.
        /// </summary>
        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            Assert.IsNotNull(document, nameof(document));
            var auditTrailElement = GetAuditTrailInstance(document);

            if (auditTrailElement != null )
            {
                var cyclicLoggingAttribute = auditTrailElement.Attribute(CyclicLogging);

                // Missing means the old default, off, so it is written out explicitly before the
                // default changes.
                if ((cyclicLoggingAttribute == null))
                {
                    AddCyclicLoggingTag(auditTrailElement);
                }
                else
                {
                    // Case-sensitive compare with "True"; "true" or any other value returns false
                    // and is left as is.
                    if (cyclicLoggingAttribute.Value.Equals(bool.TrueString))
                    {
                        // Removing it lets the new default, true, apply.
                        cyclicLoggingAttribute.Remove();
                    }
                    else
                        return false;
                }
                return true;
            }

            return false;
        }

        private static void AddCyclicLoggingTag(XElement auditTrailElement)
        {
            auditTrailElement.Add(new XAttribute(CyclicLogging, bool.FalseString));
        }

        /// <summary>
        /// Only direct Object children of the root are searched and the first AuditTrail type match
        /// is returned, or null; an Object without the type attribute throws.
        /// </summary>
        internal static XElement GetAuditTrailInstance(XDocument document)
        {
            var nonInfrastructureObjects = document.Root.Elements(@"Object");
            var typeAndObject = nonInfrastructureObjects.Select(a => new { Object = a, Type = a.Attribute(XmlConverterManager.TypeAttributeName).Value });
            return typeAndObject.Where(a => a.Type.StartsWith(AuditTrail)).Select(a => a.Object).FirstOrDefault();
        }
    }
}
