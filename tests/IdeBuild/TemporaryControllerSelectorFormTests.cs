using Peldevio.ApplicationFramework.Tools.InformationDesignerImport;
using Xunit;

namespace Tests.IdeBuild
{
    public class TemporaryControllerSelectorFormTests
    {
        [Fact]
        public void AnOlderControllerWithoutAReplacementKeepsTheSelectionOpen()
        {
            // The project converter shows the form only while an older controller has no new one chosen
            using (var pending = new TemporaryControllerSelectorForm("PLCDRIVER.1", string.Empty))
            using (var none = new TemporaryControllerSelectorForm(string.Empty, string.Empty))
            {
                Assert.True(pending.ControllersNotSet());
                Assert.False(none.ControllersNotSet());
            }
        }
    }
}
