/*
 * Handles XAML documents, locating Action elements and their ActionParameterInfo descendants
 * through names built by XamlConverter.GetFullXamlTypeName. CreateNode clones the anchor parameter
 * and replaces the nested value element with one named after the new value's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Action;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.ActionParameters
{
    internal class XamlNodeTransformer : NodeTransformer
    {
        #region Constants
        private const string actionNamespace = "Peldevio.ApplicationFramework.Tools.Action";
        private const string toolsClrNamespace = "Tools";
        private const string actionParameterInfoMemberName = "ActionParameterInfo";
        private const string actionXamlElementNameTag = "Action";
        #endregion

        #region Methods
        public override List<XElement> GetActionParameterNodes(XDocument xDocument)
        {
            var actionNodeName = XamlConverter.GetFullXamlTypeName(toolsClrNamespace, nameof(Peldevio.ApplicationFramework.Tools.Action.Action), actionXamlElementNameTag);
            return xDocument.Descendants(actionNodeName).ToList();
        }
        #endregion

        #region Protected methods
        protected override void CreateNode(XElement actionParameterNode, string parameterName, object value, int position)
        {
            var xElement = GetConvertedNode(actionParameterNode, parameterName, value, position);

            var valueType = value.GetType();
            // The value holder is the clone's second child node of any kind, and its content is
            // the second node inside that holder; if either node is missing or is not an element,
            // nothing is added.
            if (!(xElement.FirstNode?.NextNode is XElement valueNode))
            {
                return;
            }

            if (!(valueNode.FirstNode?.NextNode is XElement childNode))
            {
                return;
            }

            // The replacement keeps the old element's namespace and takes the value type's simple
            // name, so an int 5 becomes an Int32 element with text 5; it is appended after the old
            // child, which is then removed.
            var member = new XElement(XName.Get(valueType.Name, childNode.Name.NamespaceName));
            member.Value = value.ToString();
            valueNode.Add(member);
            childNode.Remove();

            var parent = actionParameterNode.Parent;

            // Add appends the clone as the last child of the anchor's parent; if the anchor has no
            // parent, the clone is dropped.
            parent?.Add(xElement);
        }
        #endregion

        protected override IEnumerable<XElement> GetAvailableActionParameterNodes(XElement actionNode)
        {
            var actionParameterElemName = XamlConverter.GetFullXamlTypeName(actionNamespace, nameof(ActionParameterInfo), actionParameterInfoMemberName);
            return actionNode.Descendants(actionParameterElemName);
        }
    }
}
