/*
 * Clears a stored database name in designer files. Inside ConditionAction objects it finds nested
 * ActionParameterInfo objects, then nested objects typed as the database primitive. It sets their
 * primitive.value to an empty string when that value equals "Database." followed by the settings
 * file name. Only designer documents are handled, and the result reports whether any value
 * changed.
 */
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    [XmlConverterVersion("2.20.2011")]
    public class XmlTagActionDatabaseNameConverter:XmlConverter
    {
        public const string PrimitiveValueAttributeName = "primitive.value";
        public const string ObjectNodeName = "Object";
        /// <summary>
        /// Both the Object elements and their type attributes are looked up in this namespace.
        /// </summary>
        const string MscorlibNamespaceName = "urn:Peldevio.ApplicationFramework.Serializer";
        const string ConditionActionType = "Peldevio.ApplicationFramework.Tools.Action.ConditionAction";
        const string ActionParameterInfoType = "Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo";
        const string StringType = "System.String";
        const string DatabasePrimitiveIndicator = "Database.sdf";
        const string DatabaseAttributeName = "Database";
        const string TypeAttributeName = "type";

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            return ChangeDbNamePrimitiveValue(document, $"{DatabaseAttributeName}.{IohUtilityFactory.DatabaseSettingFileName}", "");
        }

        bool ChangeDbNamePrimitiveValue(XDocument doc, string oldValue, string newValue)
        {
            // Each Descendants step searches below the elements matched so far, so a value is
            // found only under the nesting ConditionAction, then ActionParameterInfo, then
            // database primitive, at any depth; ToArray fixes the matched set before anything is
            // written.
            XAttribute[] attrs = doc.Descendants(XName.Get(ObjectNodeName, MscorlibNamespaceName))
                .Where(IsConditionAction)
                .Descendants(XName.Get(ObjectNodeName, MscorlibNamespaceName))
                .Where(IsActionParameterInfo)
                .Descendants(XName.Get(ObjectNodeName, MscorlibNamespaceName))
                .Where(IsDatabaseNamePrimitive)
                .Select(a => a.Attribute(XName.Get(PrimitiveValueAttributeName)))
                .Where(a => a.Value == oldValue).ToArray();

            foreach (var attr in attrs)
            {
                attr.Value = newValue;
            }

            // True only when at least one value equalled oldValue and was replaced; a document
            // with no such value returns false.
            return attrs.Any();
        }

        /// <summary>
        /// Matching uses Contains, so a type string that merely includes the class name, for
        /// example with an assembly suffix after it, also matches; an element without a type
        /// attribute never matches.
        /// </summary>
        public static bool IsConditionAction(XElement item)
        {
            var attr = item.Attribute(XName.Get(TypeAttributeName, MscorlibNamespaceName));
            if (attr != null)
            {
                return attr.Value.Contains(ConditionActionType);
            }

            return false;
        }

        public static bool IsActionParameterInfo(XElement item)
        {
            var attr = item.Attribute(XName.Get(TypeAttributeName, MscorlibNamespaceName));
            if (attr != null)
            {
                return attr.Value.Contains(ActionParameterInfoType);
            }

            return false;
        }

        /// <summary>
        /// Here the indicator is the text Database.sdf rather than a class name, and it may appear
        /// anywhere in the type value.
        /// </summary>
        public static bool IsDatabaseNamePrimitive(XElement item)
        {
            var attr = item.Attribute(XName.Get(TypeAttributeName, MscorlibNamespaceName));
            if (attr != null)
            {
                return attr.Value.Contains(DatabasePrimitiveIndicator);
            }

            return false;
        }
    }
}
