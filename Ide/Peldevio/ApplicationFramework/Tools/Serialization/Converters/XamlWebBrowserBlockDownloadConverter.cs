/*
 * XAML converter that adds BlockDownload="true" to every web browser control element lacking that
 * attribute, leaving existing values as they are.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters {
   using System.Xml.Linq;

   [XmlConverterVersionAttribute("2.50.00006")]
   public class XamlWebBrowserBlockDownloadConverter : XamlConverter {
      private const string WebBrowserNamespace = "Peldevio.ApplicationFramework.Controls.WebBrowser";
      private const string WebBrowserAssembly = "Controls";
      private const string WebBrowserTypeName = "WebBrowserControl";
      private const string BlockDownloadAttributeName = "BlockDownload";

      protected override bool ConvertXaml(XDocument document) {
         var mode = false;
         // The full XAML element name is built from namespace, assembly and type, so only elements
         // with exactly that name are visited.
         var webBrowserName = XamlConverter.GetFullXamlTypeName(XamlWebBrowserBlockDownloadConverter.WebBrowserNamespace, XamlWebBrowserBlockDownloadConverter.WebBrowserAssembly, XamlWebBrowserBlockDownloadConverter.WebBrowserTypeName);
         foreach (var item in document.Descendants(webBrowserName))
         {
            XAttribute attribute = item.Attribute(XamlWebBrowserBlockDownloadConverter.BlockDownloadAttributeName);
            if (attribute == null)
            {
               item.Add(new XAttribute(XamlWebBrowserBlockDownloadConverter.BlockDownloadAttributeName, "true"));
               mode = true;
            }
         }
         // True only when at least one attribute was added; a document whose browsers all carry
         // BlockDownload returns false.
         return mode;
      }
   }
}
