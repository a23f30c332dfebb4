using System.Text;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Keyboard;
using Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    [Collection(ServiceContainerCollection.Name)]
    public class BraroTixKeyboardTests
    {
        [Fact]
        public void TheKeyboardMessageCarriesTheLimitsTheParameterNumberAndTheTextsOfTheBoundTextIds()
        {
            ServiceContainerCF.Instance.Clear();
            ServiceContainerCF.Instance.AddService(typeof(IMultiLanguageServiceCF), new ServiceDouble<IMultiLanguageServiceCF>()
                .On("GetTextFromTextID", args => (uint)args[0] == 7 ? "Speed" : "rpm")
                .Service);
            IKeyboardHelperData data = new KeyboardHelperData();
            data.ValidateValueOnInput = true;
            data.Hex = true;
            data.MaxValue = 255;
            data.MinValue = 16;
            data.BraroTixParameterNumber = "123456";
            // The control hands on its bound values: a plain text id, or a tag's value.
            data.BraroTixParameterDescription = 7u;
            data.BraroTixUnitOfMeasure = new VariantValue(8u);
            var message = new StringBuilder();

            BraroTixKeyboardCommonCF.AppendBraroTixFields(message, data);

            Assert.Equal("SIHVFF;N10;P\"1234\";O\"Speed\";U\"rpm\";", message.ToString());
        }
    }
}
