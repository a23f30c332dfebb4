using System.Drawing;
using System.Reflection;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;
using Xunit;

namespace Tests.IdeSerial
{
    public class DesignerImportColourTests
    {
        [Fact]
        public void AnOlderDesignersColourKeepsRedInItsLowByteAndBecomesOpaque()
        {
            // ConversionColorHelper is internal: its colour rule is reached as the conversion helper service calls it
            var helper = typeof(IConversionLogger).Assembly.GetType(
                "Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private.ConversionColorHelper");
            var getDrawingColor = helper.GetMethod("GetDrawingColor", BindingFlags.Static | BindingFlags.NonPublic);

            var red = (Color)getDrawingColor.Invoke(null, new object[] { 0x0000FF });
            var blueGreen = (Color)getDrawingColor.Invoke(null, new object[] { 0x00FF8000 });

            Assert.Equal(Color.FromArgb(255, 255, 0, 0), red);
            Assert.Equal(Color.FromArgb(255, 0, 128, 255), blueGreen);
        }
    }
}
