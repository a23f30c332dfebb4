using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converts a screen whose only root child carrying a background is the ElementCanvas, so the
    /// background ends up on the window.
    /// </summary>
    [XmlConverterVersion("1.30.194")]
    public class XamlCanvasBackgroundToWindowBackgroundConverter : XamlConverter
    {
        private const string ElementCanvas = "ElementCanvas";
        private const string ScreenNamespace = "Peldevio.ApplicationFramework.Controls.Screen";
        private const string ControlsPrefix = "Controls";
        private const string Background = "Background";
        private static readonly XNamespace control = XamlNamespaces.X;

        protected override bool ConvertXaml(XDocument document)
        {
            // Find the ElementCanvas.
            XElement canvas = FindElements(document, ScreenNamespace, "ElementCanvas", ControlsPrefix).FirstOrDefault();
            if (canvas == null)
                return false;

            // Only a ElementCanvas placed directly in the root element is converted.
            XElement window = canvas.Parent;
            if (window != document.Root)
                return false;

            // Stop if the root element already sets a value of its own.
            if (IsValueNoStaticReference(window))
                return false;

            // First, see if the ElementCanvas has a Background attribute.
            XAttribute background = canvas.Attributes(Background).FirstOrDefault();
            // A Background attribute wins over a Background child element; only one of them is
            // ever moved.
            if (background != null)
            {
                // If we find the Background attribute, copy it to the root element and we're done converting.
                window.Add(background);
                return true;
            }

            // See if the ElementCanvas has a Background child element.
            XElement copiedElement = canvas.Elements(GetBackgroundName(canvas)).FirstOrDefault();
            if (copiedElement == null)
                return false;

            // If we find the Background child element, create a copy of it for the root element.
            XElement newChild = new XElement(copiedElement);
            newChild.Name = GetBackgroundName(window);
            // AddFirst keeps the property element ahead of the window's content children, and the
            // name is rebuilt because the copied element still carries the canvas prefix.
            window.AddFirst(newChild);

            return true;
        }

        /// <summary>
        /// True when the root already has its own Background element or a Name attribute, either of
        /// which stops the conversion.
        /// </summary>
        private bool IsValueNoStaticReference(XElement element)
        {
            if (element.Attributes(control + "Name").Any())
                return true;
            return element.Elements(GetBackgroundName(element)).Any();
        }

        private static string GetBackgroundName(XElement parent)
        {
            return string.Format("{0}.{1}", parent.Name, Background);
        }
    }
}
