// Plain stand-in for the panel's LED hardware (a device): keeps each LED's colour in memory so the LED code runs off a panel.
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Devices.Api.LED;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
   /// <summary>
   /// The terminal's LEDs, held in memory.
   /// </summary>
   public class LedDevice : ILedDevice
   {
      private readonly Dictionary<ushort, ushort> colors = new Dictionary<ushort, ushort>();

      /// <summary>
      /// Sets the LED at the given index to the given colour.
      /// </summary>
      public void SetLed(ushort index, ushort color)
      {
         lock (colors)
         {
            colors[index] = color;
         }
      }
   }
}
