namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Converts the Textlibrary to the ML.Impor.Text.xml
    /// </summary>
    [ElementConverter("Textlibrary")]
    public class TextLibraryConverter : ConverterBase
    {
        /// <summary>
        /// The information about the value node.
        /// </summary>
        private List<XmlNode> valueNodes;

        /// <summary>
        /// Indicates whether converting is completed.
        /// </summary>
        private bool convertingCompleted;

        /// <summary>
        /// Converts this instance.
        /// </summary>
        protected override void DoConvert()
        {
            // The state is reset on every conversion, so a converter instance can be used for more
            // than one library.
            this.valueNodes = new List<XmlNode>();
            this.convertingCompleted = false;

            base.DoConvert();
        }

        /// <summary>
        /// Handles the child node by delegating it to the responsible converter
        /// </summary>
        /// <param name="childNode">The child node.</param>
        protected override void HandleChildNode(XmlNode childNode)
        {
            // Value nodes, text library nodes flagged both translated and monochrome, and every
            // node once conversion has completed are handled at once; all others are held back.
            if (this.IsValueNode(childNode) || this.convertingCompleted || this.IsTextLibraryNode(childNode))
            {
                base.HandleChildNode(childNode);
            }
            else
            {
                // Held-back nodes are converted only after all other children, keeping their order
                // of arrival.
                this.valueNodes.Add(childNode);
            }
        }

        /// <summary>
        /// Will be called after all child nodes have been converted.
        /// <para>Derived classes may overwrite this method to do something after all children are converted</para>
        /// </summary>
        protected override void AllChildrenConverted()
        {
            // The flag is set first so that replaying the held-back nodes through HandleChildNode
            // converts them instead of queuing them again.
            this.convertingCompleted = true;

            foreach (var valueNode in this.valueNodes)
            {
                this.HandleChildNode(valueNode);
            }

            base.AllChildrenConverted();
        }

        /// <summary>
        /// Determines whether the specified XmlNode corresponds to a TextLibraryNode
        /// </summary>
        /// <param name="childNode">The child node.</param>
        /// <returns><c>true</c> if the specified child node is a text library node; otherwise, <c>false</c>.</returns>
        private bool IsTextLibraryNode(XmlNode childNode)
        {
            var translated = this.CheckNodeValue("TextLibraryTranslatedFlag", childNode);
            var monochrome = this.CheckNodeValue("TextLibraryMonochromeFlag", childNode);
            return translated && monochrome;
        }

        /// <summary>
        /// Checks the node value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="node">The node.</param>
        /// <returns><c>true</c> if the value of the named child node of <paramref name="node" /> is <c>true</c>; otherwise, <c>false</c>.</returns>
        private bool CheckNodeValue(string name, XmlNode node)
        {
            var subNode = this.GetChildValueNode(name, node);
            var nodeValue = false;
            // A missing child node or a value that does not parse as a bool both count as false.
            if (subNode == null || !bool.TryParse(subNode.InnerText, out nodeValue))
            {
                return false;
            }

            return nodeValue;
        }
    }
}
