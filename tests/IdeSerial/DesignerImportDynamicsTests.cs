using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Xunit;

namespace Tests.IdeSerial
{
    public class DesignerImportDynamicsTests
    {
        /// <summary>
        /// Every converter of the older designer's import makes this translator when it is made (the
        /// import's manager makes them all), so its numbered texts must be format texts.
        /// </summary>
        [Fact]
        public void ANumberedDynamicTheImportSkipsIsNamedWithItsNumber()
        {
            var translator = new UnconvertedDynamicTranslator();

            Assert.Equal("InformationDesignerDynamicArcLimit 2", translator.GetTranslation("Arc2", "GrAnaSMeter"));
            Assert.Equal("InformationDesignerDynamicSymbolNumber 46", translator.GetTranslation("symbol46", "GrMultiSymbol"));
            Assert.Equal("Unheard", translator.GetTranslation("Unheard", "GrAnaSMeter"));
        }
    }
}
