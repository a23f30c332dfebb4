/*
 * Rewrites a XAML document in place so that each Pdf element in the Wpf controls namespace becomes
 * a new Pdf element in the Controls namespace, with a fixed attribute set. Convert passes the
 * context's document to the conversion method. That method collects all matches first. Only when
 * at least one exists does it remove the root attribute holding the old namespace and add root
 * declarations for the two target namespaces. It then replaces each element. A prefix for an added
 * declaration is the last dotted segment of the supplied string, with a number appended when root
 * declarations starting with that prefix already exist.
 */
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation
{
    /// <summary>
    /// Converter that replaces PdfViewer controls with Pdf primitives
    /// </summary>
    internal class PdfViewerConverter : IXamlConverter
    {
        private readonly XNamespace _peldevioWpfNs = "clr-namespace:Peldevio.ApplicationFramework.Controls.Wpf;assembly=ControlsIde";
        private readonly XNamespace _peldevioNs = "clr-namespace:Peldevio.ApplicationFramework.Controls.Controls;assembly=ControlsCF";
        private readonly XNamespace _aNs = "clr-namespace:Peldevio.ApplicationFramework.Generated.Controls;assembly=UserCode";

        /// <summary>
        /// Works directly on context.XmlDocument; the boolean from the conversion method is not
        /// passed on.
        /// </summary>
        public void Convert(XamlConversionContext context)
        {
            ConvertPdfViewerToJsViewerPrimitive(context.XmlDocument);
        }
        
        /// <summary>
        /// Performs the actual conversion of PdfViewer elements to Pdf primitives
        /// </summary>
        private bool ConvertPdfViewerToJsViewerPrimitive(XDocument document)
        {
            // ToList takes a snapshot, because calling ReplaceWith while lazily walking
            // Descendants would change the tree being enumerated.
            var matches = document.Descendants(_peldevioWpfNs + "Pdf").ToList();

            for (var i = 0; i < matches.Count; i++)
            {
                // Namespace changes run once and only when a match exists, so documents without
                // Pdf elements keep their declarations unchanged.
                if (i == 0)
                {
                    RemoveOldNamespaceDeclaration(document);
                    EnsureNamespace(document, _peldevioNs, "Peldevio.ApplicationFramework.Controls.Controls;assembly=ControlsCF");
                    // This string only feeds the prefix, giving "GraphicsPrimitives"; the declared
                    // value is _aNs.
                    EnsureNamespace(document, _aNs, "Peldevio.ApplicationFramework.Controls.GraphicsPrimitives.GraphicsPrimitives;assembly=ControlsCF");
                }
                var pdfPrimitive = matches[i];
                var converted = CreatePdfPrimitiveWithExistingProperties(pdfPrimitive);
                pdfPrimitive.ReplaceWith(converted);
            }
            
            // True when at least one element was replaced.
            return matches.Count > 0;
        }

        /// <summary>
        /// Creates a new Pdf control primitive with properties copied from the existing element
        /// </summary>
        private XElement CreatePdfPrimitiveWithExistingProperties(XElement oldPrimitive)
        {
            var newPrimitiveName = _peldevioNs + "Pdf";
            // Only the geometry attributes come from the old element, each defaulting to "100"
            // when absent; the rest are constants. Other attributes and children of the old
            // element are not carried over.
            var attributes = new object[]
            {
                new XAttribute("Path", GetFilePath(oldPrimitive.Attribute("FileName")?.Value)),
                new XAttribute("LineColor","#ff000000"),
                new XAttribute("FillColor" , "#ff000000"),
                new XAttribute("Opacity" , "0"),
                new XAttribute("Scale" , "100"),
                new XAttribute("AngleDegrees" , "0"),
                new XAttribute("IncludeGlobalScreenFormatFile" , "false"),
                new XAttribute("ScreenFormatFilePath" , "false"),
                new XAttribute("TemplateName" , "false"),
                new XAttribute("UseTemplate" , "false"),
                new XAttribute("IsLocked" , "false"),
                new XAttribute("EllipseLeft" , oldPrimitive.Attribute("EllipseLeft")?.Value ?? "100"),
                new XAttribute("EllipseTop" , oldPrimitive.Attribute("EllipseTop")?.Value ?? "100"),
                new XAttribute("EllipseRight", oldPrimitive.Attribute("EllipseRight")?.Value ?? "100"),
                new XAttribute("EllipseBottom", oldPrimitive.Attribute("EllipseBottom")?.Value ?? "100"),
                new XAttribute("RelInvokeOffsetX", oldPrimitive.Attribute("RelInvokeOffsetX")?.Value ?? "100"),
                new XAttribute("RelInvokeOffsetY", oldPrimitive.Attribute("RelInvokeOffsetY")?.Value ?? "100"),
                new XAttribute("RelInvokeWidth", oldPrimitive.Attribute("RelInvokeWidth")?.Value ?? "100"),
                new XAttribute("RelInvokeHeight", oldPrimitive.Attribute("RelInvokeHeight")?.Value ?? "100"),
            };
            var newPrimitive = new XElement(newPrimitiveName, attributes);
            
            // Adds a Pdf.Element property element holding an empty ArrayList from the _aNs
            // namespace.
            var newPrimitiveElement = new XElement(_peldevioNs + "Pdf.Element", 
                new XElement(_aNs + "ArrayList"));
            newPrimitive.Add(newPrimitiveElement);

            return newPrimitive;
        }
        
        
        /// <summary>
        /// Ensures that a namespace exists in the document root
        /// </summary>
        private void EnsureNamespace(XDocument document, XNamespace ns, string assembly)
        {
            // The string value is implicitly converted to XNamespace for the comparison, so an
            // existing declaration of ns under any prefix is reused.
            if (document.Root.Attributes().Any(a => a.IsNamespaceDeclaration && a.Value == ns))
            {
                return;
            }

            var ownerName = GenerateOwnerPrefix(document, assembly);
            document.Root.Add(new XAttribute(XNamespace.Xmlns + ownerName, ns));
        }
        
        /// <summary>
        /// Generates a prefix for a namespace
        /// </summary>
        private string GenerateOwnerPrefix(XDocument document, string assembly)
        {
            // For "Peldevio.ApplicationFramework.Controls.Controls;assembly=ControlsCF", splitting
            // on ';' keeps "Peldevio.ApplicationFramework.Controls.Controls", and the last '.'
            // segment is "Controls".
            string result = assembly.Split(';')[0].Split('.').Last();

            // StartsWith matches numbered variants too: with "Controls" and "Controls1" already
            // declared, count is 2 and the result is "Controls2".
            var ownerAttributes = document.Root.Attributes().Where(a => a.IsNamespaceDeclaration && a.Name.LocalName.StartsWith(result));
            int count = ownerAttributes.Count();

            if (count > 0)
            {
                result += count.ToString();
            }

            return result;
        }

        /// <summary>
        /// Removes the root attribute that declares the old PdfViewer namespace
        /// </summary>
        private void RemoveOldNamespaceDeclaration(XDocument document)
        {
            // Matches any root attribute whose value equals the old namespace, not only xmlns
            // declarations, and removes just the first one.
            var namespaceAttribute = document.Root.Attributes().FirstOrDefault(HasOldNamespaceValue);
            if (namespaceAttribute is null)
            {
                return;
            }

            namespaceAttribute.Remove();
        }

        private bool HasOldNamespaceValue(XAttribute attribute)
        {
            // The cast makes the comparison one of namespace names rather than raw strings.
            return (XNamespace)attribute.Value == _peldevioWpfNs;
        }

        /// <summary>
        /// Gets the generated graphics path for the file name, ignoring any original path
        /// </summary>
        private string GetFilePath(string fileName)
        {
            if (fileName is null)
            {
                // Used when the old element has no FileName attribute.
                return "Generated\\graphics\\a.pdf";
            }
            // Directories are dropped, so "C:\docs\manual.pdf" becomes
            // "Generated\graphics\manual.pdf".
            string filename = System.IO.Path.GetFileName(fileName);
            return "Generated\\graphics\\" + filename;
        }
    }
}
