using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common.Xaml.Serializer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using Xunit;

namespace Tests.IdeSerial
{
    // Converting the screen files of an older project: retyping elements in the screen XAML
    // (the XAML modifier the screen serializer and the converters use) and renaming stored
    // action keys in the designer files.
    public class ScreenConversionTests
    {
        [Fact]
        public void ARetypedElementTakesItsPropertyElementsToTheNewType()
        {
            const string OldNamespace = "Peldevio.ApplicationFramework.Common.Xaml.Serializer";
            var document = XDocument.Parse(
                "<Screen xmlns:e=\"clr-namespace:" + OldNamespace + ";assembly=CommonIde\">" +
                "<e:EventHandlerInfo EventName=\"Click\"><e:EventHandlerInfo.MethodName>OnClick</e:EventHandlerInfo.MethodName></e:EventHandlerInfo>" +
                "</Screen>");

            new XamlConverter().ChangeElementTypeAndRemoveUnusedNamespaceDeclaration(OldNamespace, "CommonIde", "EventHandlerInfo", typeof(EventHandlerInfo), document);

            var handler = Assert.Single(document.Root.Elements());
            Assert.NotEqual("clr-namespace:" + OldNamespace + ";assembly=CommonIde", handler.Name.NamespaceName);
            Assert.Equal(handler.Name.Namespace + "EventHandlerInfo.MethodName", Assert.Single(handler.Elements()).Name);
        }

        [Fact]
        public void TheCopyLogActionKeyIsRenamedInADesignerHoldingAStringWithoutAKey()
        {
            var document = XDocument.Parse(
                "<Designer><LocalizableString /><LocalizableString><Key Message=\"Copy_Log_To_USB_Memory_Stick\" /></LocalizableString></Designer>");

            ((IXmlConverter)new XamlRenameCopyLogToUsbMemoryActionConverter()).ConvertDesigner(string.Empty, document);

            Assert.Equal("Copy_Logs_To_Default_Device", (string)document.Descendants("Key").Single().Attribute("Message"));
        }
    }
}
