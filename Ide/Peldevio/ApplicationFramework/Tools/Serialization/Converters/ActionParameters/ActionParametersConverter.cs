/*
 * Collects requests to insert a parameter into named actions, then applies them to both designer
 * XML and XAML documents. AddParameter validates each request and queues it. ConvertDesigner and
 * ConvertXaml differ only in the node transformer they pass to the shared Convert loop. That loop
 * matches each queued request against the action parameter nodes the transformer finds and hands
 * every match to the transformer. Requests must be queued before conversion runs, and the result
 * is true only if at least one node matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.ActionParameters
{
    public class ActionParametersConverter : XamlConverter
    {
        /// <summary>
        /// The namespace of the action elements' attributes, and the attribute holding an action's
        /// name, as the other action converters read them.
        /// </summary>
        internal const string ActionNamespace = "Peldevio.ApplicationFramework.Tools.Action";
        private const string ActionAttributeName = "Name";

        /// <summary>
        /// Pending requests, applied in the order they were added.
        /// </summary>
        readonly List<AddParameterInfo> parametersToAdd = new List<AddParameterInfo>();

        public void AddParameter(AddParameterInfo paramInfo)
        {
            // AddParameterInfo does not override Equals, so this compares references: the same
            // instance added twice is ignored, but two separate instances with equal values are
            // both kept.
            if (parametersToAdd.Contains(paramInfo))
                return;

            // Validate throws before the add, so an invalid request never reaches the list.
            paramInfo.Validate();

            parametersToAdd.Add(paramInfo);
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            return Convert(new XmlNodeTransformer(), document);
        }

        protected override bool ConvertXaml(XDocument document)
        {
            return Convert(new XamlNodeTransformer(), document);
        }

        private bool Convert(NodeTransformer ormConverter, XDocument jsonContents)
        {
            bool contentChanged = false;
            // The node list is fetched again for each request, so a node matching two requests is
            // transformed once per request, in list order.
            foreach (var addParameterInfo in parametersToAdd)
                foreach (XElement parameterInfoList in ormConverter.GetActionParameterNodes(jsonContents))
                {
                    var parameterActionName = parameterInfoList.Attribute(ActionAttributeName);
                    // Nodes without a Name attribute cannot be matched to an action and are
                    // skipped.
                    if (parameterActionName == null)
                        continue;
                    if (parameterActionName.Value != addParameterInfo.ActionName)
                        continue;
                    ormConverter.TransformToSaveAsCurrentVersion(parameterInfoList, addParameterInfo);
                    // Set on any match, whatever the transformer actually changed.
                    contentChanged = true;
                }

            return contentChanged;
        }

        /// <summary>
        /// One insertion request; ActionName is the only field Convert reads, and the whole object
        /// is passed on to the transformer.
        /// </summary>
        public class AddParameterInfo
        {
            public string AddAfterParameter { get; set; }

            public string ParameterName { get; set; }

            public string ActionName { get; set; }

            public object Value { get; set; }

            /// <summary>
            /// Checks AddAfterParameter, ParameterName and ActionName for null or empty, then Value
            /// for null, and throws a plain Exception naming the first field that fails.
            /// </summary>
            public void Validate()
            {
                if (string.IsNullOrEmpty(AddAfterParameter))
                    throw new Exception("addAfterParameter cannot be null or empty");
                if (string.IsNullOrEmpty(ParameterName))
                    throw new Exception("parameterName cannot be null or empty");
                if (string.IsNullOrEmpty(ActionName))
                    throw new Exception("actionName cannot be null or empty");
                if (Value == null)
                    throw new Exception("value cannot be null");
            }
        }
    }
}
