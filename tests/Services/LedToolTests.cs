using System.ComponentModel;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Leds;
using Tests.CoreParts;
using Xunit;

namespace Tests.Services
{
    /// <summary>
    /// The LED manager's LEDs set the LED device the runtime's LED tool registers.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class LedToolTests
    {
        [Fact]
        public void TheLedManagersLedsAreCreatedSetAndResetWithTheLedToolsDevice()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(Start.RuntimeTool(typeof(LedToolCF))));
            toolManager.LoadTools();
            toolManager.Start();

            var manager = new LedManager();
            manager.CreateLeds(2);
            manager.Leds[1].SetLedProperties((int)LedColor.Red, (int)LedFrequency.L2);

            Assert.Equal(LedColor.Red, manager.Leds[1].LedColor);
            Assert.Equal(LedFrequency.L2, manager.Leds[1].LedFrequency);
            ((ISupportInitialize)manager).EndInit();
            Assert.Equal(LedColor.Off, manager.Leds[1].LedColor);
        }
    }
}
