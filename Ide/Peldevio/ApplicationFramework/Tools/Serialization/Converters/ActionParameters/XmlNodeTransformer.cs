/*
 * Handles the serializer's XML format, where actions are ActionContainer elements and their
 * parameters are item elements, each recognised by the type name in its ParameterTypeString
 * attribute. CreateNode clones the anchor item, writes the new value and its type into the
 * attributes of the nested Object and Value elements, and appends the clone to the anchor's
 * parent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Action;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.ActionParameters
{
    internal class XmlNodeTransformer : NodeTransformer
    {
        #region Constants
        private const string ObjectTypeElemName = "Object";

        private const string ValueElemName = "Value";

        private const string ElementNameForPrimitiveValue = "primitive.value";

        private const string ElementNameFortype = "type";

        private const string XmlNamespace = "urn:Peldevio.ApplicationFramework.Serializer";
        #endregion

        #region Methods
        public override List<XElement> GetActionParameterNodes(XDocument xDocument)
        {
            const string actionNodeName = "ActionContainer";
            // Only un-namespaced ActionContainer elements whose namespaced parameter type
            // attribute contains the Action type's simple name are returned.
            return xDocument.Descendants(XName.Get(actionNodeName))
                .Where(HasActionParameterType<Peldevio.ApplicationFramework.Tools.Action.Action>).ToList();
        }
        #endregion

        #region Protected methods
        protected override void CreateNode(XElement actionParameterNode, string parameterName, object value, int position)
        {
            var xElement = GetConvertedNode(actionParameterNode, parameterName, value, position);

            // Only the first Object child and its first Value child are updated; if Object is
            // missing, the clone is still added with only its name, type and position rewritten.
            var objectNode = xElement.Elements(XName.Get(ObjectTypeElemName)).FirstOrDefault();

            if (objectNode != null)
            {
                var memberNode = objectNode.Elements(XName.Get(ValueElemName)).FirstOrDefault();

                var primitiveValue = memberNode?.Attribute(XName.Get(ElementNameForPrimitiveValue));
                if (primitiveValue != null)
                {
                    // The value is stored as ToString text, so its form depends on the value's
                    // type, for example true is written as "True".
                    primitiveValue.Value = value.ToString();
                }

                var typeInfo = memberNode?.Attribute(XName.Get(ElementNameFortype, XmlNamespace));
                if (typeInfo != null)
                {
                    // This type attribute lies in the serializer namespace and receives the
                    // value's assembly-qualified name, or an empty string when the type has none.
                    typeInfo.Value = value.GetType().AssemblyQualifiedName ?? string.Empty;
                }
            }
            var parent = actionParameterNode.Parent;
            parent?.Add(xElement);
        }
        #endregion

        #region Private methods
        protected override IEnumerable<XElement> GetAvailableActionParameterNodes(XElement actionNode)
        {
            const string actionParameterNodeElemName = "item";
            return from elem in actionNode.Descendants(XName.Get(actionParameterNodeElemName))
                where HasActionParameterType<ActionParameterInfo>(elem)
                select elem;
        }

        #endregion
    }
}
