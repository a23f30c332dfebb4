using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Devices.Api.LED;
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
        public void TheLedManagersLedsSetAndResetTheLedToolsDevice()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(Start.RuntimeTool(typeof(LedToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            // the device's LEDs, colour by index
            var device = (Dictionary<ushort, ushort>)typeof(LedDevice).GetField("colors", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(ServiceContainerCF.GetService<ILedDevice>());

            var manager = new LedManager();
            manager.CreateLeds(2);
            manager.Leds[1].SetLedProperties((int)LedColor.Red, (int)LedFrequency.L2);

            Assert.Equal((ushort)LedColor.Red, device[1]);
            manager.Leds[0].SetLedProperties(LedColor.Green, LedFrequency.L3);
            Assert.Equal((ushort)LedColor.Green, device[0]);
            Assert.Equal(LedFrequency.L3, manager.Leds[0].LedFrequency);
            ((ISupportInitialize)manager).EndInit();
            Assert.Equal((ushort)LedColor.Off, device[1]);
        }
    }
}
