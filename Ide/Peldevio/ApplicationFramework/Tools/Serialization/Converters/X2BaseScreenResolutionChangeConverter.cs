/*
 * Rewrites a project's 1360-wide base screen resolution to the 1366x768 layout, in two stages run
 * on one instance. ConvertTerminal loads Terminal.xml and rewrites the ScreenSize of each
 * Windows/Object entry whose width part is 1360 to "1366,768". It skips entries without a FilePath
 * and the Legends screen, saves the file, and records in resolutionChanged whether any entry was
 * rewritten. ConvertXaml acts only when that flag is set: on a ResourceDictionary whose x:Key
 * starts with 1360, it sets the key to 1366, sets x:Shared to true, and walks the root's child
 * nodes to adjust the element that carries the ObjectSplitText_FHD_1920 text resource.
 * ConvertTerminal must therefore run before ConvertXaml, or Xaml documents are left untouched.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// This class is responsible for converting the E3/E30 base screen resolution 
    /// from the value of "1360" to the value of "1366" in Terminal.xml and Startup.xaml
    /// </summary>
    [XmlConverterVersion("2.47.20011")]
    public class X2BaseScreenResolutionChangeConverter : XmlConverter
    {
        /// <summary>
        /// Set by ConvertTerminal once any ScreenSize is rewritten and never cleared afterwards;
        /// ConvertXaml reads it to decide whether Startup.xaml needs the matching change.
        /// </summary>
        private bool resolutionChanged;
        private const string TerminalFileName = "Terminal.xml";
        private const string ObjectTypeTerminalElementName = "Object";
        private const string FilePathAttributeName = "FilePath";
        private const string ScreenSizeAttributeName = "ScreenSize";
        private const string BaseScreenResolution_1360 = "1360";
        private const string BaseScreenResolution_1366 = "1366";
        private const string ScreenResolution_1366x768 = "1366,768";

        /// <summary>
        /// Connvert Terminal.xml
        /// </summary>
        protected override bool ConvertTerminal(string folderPath)
        {
            var terminalFilePath = Path.Combine(folderPath, TerminalFileName);
            // The document is saved back to this same path at the end of the method.
            var document = XDocument.Load(terminalFilePath, LoadOptions.SetBaseUri);
            var root = document.Root;
            if (root == null)
            {
                return false;
            }

            var windowsElem = root.Element("Windows");
            var objectElems = windowsElem?.Elements(ObjectTypeTerminalElementName);
            if (objectElems == null)
            {
                return false;
            }

            foreach (var objectElem in objectElems)
            {
                // Get the xaml file path of the screen object
                var filePathAttr = objectElem.Attribute(FilePathAttributeName);
                // Entries without a FilePath, and the Legends screen, keep their ScreenSize
                // unchanged.
                if (string.IsNullOrEmpty(filePathAttr?.Value) ||
                    filePathAttr.Value.Equals("Screens/Legends.xaml", StringComparison.InvariantCulture))
                {
                    continue;
                }

                // Update the screen resolution value in Terminal.xml
                var screenSizeAttr = objectElem.Attribute(ScreenSizeAttributeName);
                if (string.IsNullOrEmpty(screenSizeAttr?.Value))
                {
                    continue;
                }

                var screenSizeAttrString = screenSizeAttr.Value;
                // The value is split on ':' or ',' and only the first part is compared. For example
                // "1360:768" matches on "1360", and the whole attribute becomes "1366,768".
                var screenSizeArr = screenSizeAttrString.Split(':', ',');
                if (screenSizeArr.Length == 0 ||
                    !screenSizeArr[0].Equals(BaseScreenResolution_1360))
                {
                    continue;
                }

                // Both dimensions are replaced, so a height other than 768 is overwritten too; for
                // example "1360,800" becomes "1366,768".
                screenSizeAttr.Value = ScreenResolution_1366x768;

                resolutionChanged = true;
            }

            // The file is written back even when no entry matched, and the method returns true
            // once the root and its Windows element exist.
            document.Save(terminalFilePath);

            return true;
        }

        /// <summary>
        /// Converts Startup.xaml
        /// </summary>
        protected override bool ConvertXaml(XDocument document)
        {
            // Only documents whose root is a ResourceDictionary are candidates; any other root
            // returns false before the flag is consulted.
            if (!document.Root.Name.LocalName.Equals(XamlConstants.ResourceDictionary))
            {
                return false;
            }

            // Returns true without edits when Terminal.xml had nothing to rewrite, so the
            // ResourceDictionary is left as it was.
            if (!resolutionChanged)
            {
                return true;
            }

            var keyAttr = document.Root.Attribute("{http://schemas.microsoft.com/winfx/2006/xaml}Key");
            if (keyAttr == null)
            {
                return false;
            }

            var keyAttrString = keyAttr.Value;
            // Only the part before the first ':' is compared; for the key "1360:768" the first
            // part is "1360", and the whole key becomes "1366".
            var keyAttrStringSplit = keyAttrString.Split(':');
            if (keyAttrStringSplit.Length == 0)
            {
                return false;
            }

            if (!keyAttrStringSplit[0].Equals(BaseScreenResolution_1360))
            {
                return false;
            }

            keyAttr.Value = BaseScreenResolution_1366;

            // The x:Shared attribute is set on the root, and added when it is missing.
            document.Root.SetAttributeValue("{http://schemas.microsoft.com/winfx/2006/xaml}Shared", "true");

            // The walk starts at the root's first child node, which may be text or a comment
            // rather than an element.
            var firstScreenElm = document.Root;
            var firstScreenElemForCheck = firstScreenElm is XElement ? firstScreenElm.FirstNode : null;
            UpdateElmFor1366x768(firstScreenElemForCheck);

            return true;
        }

        /// <summary>
        /// Walks the sibling nodes until an element with a size is found.
        /// </summary>
        private bool UpdateElmFor1366x768(XNode elm)
        {
            // A node that is not an element is replaced by the document's first top-level node
            // when that is an element, so the size check runs on that element instead.
            var currentElement = elm as XElement;
            XElement firstNodeInDocument;
            if (currentElement == null)
            {
                firstNodeInDocument = elm.Document.FirstNode as XElement;
                currentElement = firstNodeInDocument;
            }

            // Do Update
            if (GeSzieBuilderTargetElemIn1360x768(currentElement) != Size.Empty)
            {
                // A non-empty size means the target element was found and its width adjusted, so
                // the walk stops here.
                return true;
            }

            if (currentElement == null)
            {
                return true;
            }

            // Otherwise the walk moves to the next sibling of the original node, recursing once
            // per sibling until one matches or the siblings run out; every path returns true.
            if (elm.NextNode == null)
            {
                return true;
            }

            return UpdateElmFor1366x768(elm.NextNode);
        }

        /// <summary>
        /// Returns the size of the element showing the split text resource,
        /// updating its width when needed.
        /// </summary>
        private Size GeSzieBuilderTargetElemIn1360x768(XElement element)
        {
            if (element == null)
            {
                // new Size() is 0x0 and equals Size.Empty, so the caller treats a null element as
                // not found and keeps walking.
                var nullSize = new Size();
                return nullSize;
            }

            var textSplitString = element.Attribute("Text");
            if (textSplitString == null)
            {
                return Size.Empty;
            }

            // Only an element whose Text is exactly the ObjectSplitText_FHD_1920 resource
            // reference is a target; the comparison is ordinal and case-sensitive.
            var elmFor1366x768 = textSplitString.Value.Equals("{RI:ObjectSplitText_FHD_1920}");
            if (!elmFor1366x768)
            {
                return Size.Empty;
            }

            // Get the size attributes
            var sizeAttrHeight = element.Attribute("Height");
            var sizeAttrWidth = element.Attribute("Width");
            if ((sizeAttrHeight == null) || (sizeAttrWidth == null))
            {
                return Size.Empty;
            }

            // Only a width of exactly "1080" becomes "768"; any other text, such as "1080.0", is
            // kept.
            if (sizeAttrWidth.Value.Equals("1080"))
            {
                sizeAttrWidth.Value = "768";
            }

            // Values are parsed as doubles with the invariant culture and truncated, so a Width of
            // "768.9" gives 768. A non-numeric value makes double.Parse throw, and a 0x0 result
            // equals Size.Empty, which the caller reads as not found.
            var size = new Size
            {
                Width = (int) double.Parse(sizeAttrWidth.Value, CultureInfo.InvariantCulture),
                Height = (int) double.Parse(sizeAttrHeight.Value, CultureInfo.InvariantCulture)
            };

            return size;
        }
    }
}
