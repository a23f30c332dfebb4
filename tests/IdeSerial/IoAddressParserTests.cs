using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Xunit;

namespace Tests.IdeSerial
{
    public class IoAddressParserTests
    {
        [Fact]
        public void AnOlderDesignersAddressSuffixGivesItsDataTypeAndDisplayFormat()
        {
            Assert.Equal(BEDATATYPE.SINT16, IoAddressParser.GetDataType("12I16"));
            Assert.Equal(AnalogNumericDisplayFormat.Decimal, IoAddressParser.GetDisplayFormat("12d33", 2));
            Assert.Equal(AnalogNumericDisplayFormat.Binary, IoAddressParser.GetDisplayFormat("12IF", 0));
        }
    }
}
