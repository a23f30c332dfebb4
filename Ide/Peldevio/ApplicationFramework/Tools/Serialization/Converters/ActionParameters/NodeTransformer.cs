/*
 * Adds one new action parameter to an action's serialized parameter list by copying an existing
 * sibling node, while format-specific subclasses decide how action and parameter nodes are found
 * and how the copy's value is written. TransformToSaveAsCurrentVersion gathers the parameter nodes
 * under one action and passes them to AddNewParameter. AddNewParameter checks that the new name is
 * absent, finds the anchor node named by AddAfterParameter and works out the next position. It
 * then calls CreateNode with the anchor as a template, and subclasses use GetConvertedNode to
 * clone it and rewrite its type, name and position attributes.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.ActionParameters
{
    internal abstract class NodeTransformer
    {
        #region Constants
        protected const string ParameterTypeAttrName = "ParameterTypeString";
        protected const string ParameterNameAttrName = "ParameterName";
        protected const int InvalidPosition = -1;
        protected const string PositionElemName = "Position";
        #endregion

        #region Methods
        public abstract List<XElement> GetActionParameterNodes(XDocument xDocument);
        protected abstract void CreateNode(XElement actionParameterNode, string parameterName, object value, int position);
        protected abstract IEnumerable<XElement> GetAvailableActionParameterNodes(XElement actionNode);
        #endregion

        #region Protected methods
        public virtual void TransformToSaveAsCurrentVersion(XElement actionNode, ActionParametersConverter.AddParameterInfo addParameterInfo)
        {
            // ToList runs the lazy query once, because AddNewParameter enumerates the nodes up to
            // three times.
            var actionParameterNodes = GetAvailableActionParameterNodes(actionNode).ToList();
            AddNewParameter(actionParameterNodes, addParameterInfo);
        }

        protected static XElement GetConvertedNode(XElement original, string name, object value, int position)
        {
            // The copy constructor clones the template with its attributes and children, so the
            // original node stays untouched; attributes missing from the template are never
            // created, only overwritten when present.
            var result = new XElement(original);
            var xAttribute = result.Attribute(ParameterTypeAttrName);
            var valueType = value.GetType();
            if (xAttribute != null)
            {
                xAttribute.Value = valueType.AssemblyQualifiedName ?? string.Empty;
            }

            var attribute = result.Attribute(ParameterNameAttrName);
            if (attribute != null)
            {
                attribute.Value = name;
            }

            var positionAttribute = result.Attribute(PositionElemName);
            if (positionAttribute != null)
            {
                // Invariant culture keeps the written number independent of the current culture.
                positionAttribute.Value = position.ToString(CultureInfo.InvariantCulture);
            }
            return result;
        }

        protected static bool HasActionParameterType<T>(XElement node)
        {
            var parameterTypeAttr = node.Attribute(XName.Get(ParameterTypeAttrName, ActionParametersConverter.ActionNamespace));
            // Matches a substring of the type's simple name, not its full or assembly-qualified
            // name, and returns false when the namespaced attribute is absent.
            return parameterTypeAttr != null && parameterTypeAttr.Value.Contains(typeof(T).Name);
        }

        #endregion

        #region Helpers
        private void AddNewParameter(List<XElement> actionParameterNodes, ActionParametersConverter.AddParameterInfo parameterToAdd)
        {
            // If a node's Name attribute already equals the new parameter name, nothing is added,
            // so repeating the conversion does not create a duplicate.
            var toAddParameterExists = actionParameterNodes.Any(e =>
            {
                var name = e.Attribute(@"Name");
                return name != null && name.Value == parameterToAdd.ParameterName;
            });

            if (toAddParameterExists)
            {
                return;
            }

            // The anchor is the last node named AddAfterParameter; without one the parameter is
            // not added.
            var lastActionParameterNode = actionParameterNodes.LastOrDefault(e =>
            {
                var name = e.Attribute(@"Name");
                return name != null && name.Value == parameterToAdd.AddAfterParameter;
            });

            if (lastActionParameterNode == null)
            {
                return;
            }

            // The position comes from the last parameter node overall, not from the anchor: if
            // that node has Position "3", the new node gets 4.
            var position = GetPosition(actionParameterNodes);
            if (position == InvalidPosition)
            {
                return;
            }

            var positionAfter = position + 1;
            CreateNode(lastActionParameterNode, parameterToAdd.ParameterName, parameterToAdd.Value, positionAfter);
        }

        private int GetPosition(IEnumerable<XElement> parameterNodes)
        {
            // Returns InvalidPosition when the list is empty, when the last node has no Position
            // attribute, or when its value is not an integer; the caller then adds nothing.
            var parameterNode = parameterNodes.LastOrDefault();
            if (null == parameterNode)
            {
                return InvalidPosition;
            }

            var positionAttr = parameterNode.Attribute(PositionElemName);
            if (positionAttr == null)
            {
                return InvalidPosition;
            }

            return int.TryParse(positionAttr.Value, out var position) ? position : InvalidPosition;
        }
        #endregion
    }
}
