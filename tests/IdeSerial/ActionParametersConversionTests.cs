using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.ActionParameters;
using Xunit;

namespace Tests.IdeSerial
{
    public class ActionParametersConversionTests
    {
        [Fact]
        public void AnOlderDesignersActionGetsTheNewParameterAfterItsLastOne()
        {
            var document = XDocument.Parse(
                "<Designer xmlns:a=\"Peldevio.ApplicationFramework.Tools.Action\">" +
                "<ActionContainer a:ParameterTypeString=\"Peldevio.ApplicationFramework.Tools.Action.Action\" Name=\"Print\">" +
                "<item a:ParameterTypeString=\"ActionParameterInfo\" Name=\"FileName\" ParameterName=\"FileName\" Position=\"1\" />" +
                "</ActionContainer>" +
                "</Designer>");
            var converter = new ActionParametersConverter();
            converter.AddParameter(new ActionParametersConverter.AddParameterInfo
            {
                ActionName = "Print",
                AddAfterParameter = "FileName",
                ParameterName = "Copies",
                Value = 2,
            });

            bool converted = ((IXmlConverter)converter).ConvertDesigner(string.Empty, document);

            Assert.True(converted);
            var items = document.Root.Element("ActionContainer").Elements("item").ToList();
            Assert.Equal(2, items.Count);
            Assert.Equal("Copies", items[1].Attribute("ParameterName").Value);
            Assert.Equal("2", items[1].Attribute("Position").Value);
        }
    }
}
