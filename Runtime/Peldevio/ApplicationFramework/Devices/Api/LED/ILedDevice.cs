namespace Peldevio.ApplicationFramework.Devices.Api.LED
{
   /// <summary>
   /// The terminal's LEDs.
   /// </summary>
   public interface ILedDevice
   {
      /// <summary>
      /// Sets the LED at the given index to the given colour.
      /// </summary>
      void SetLed(ushort index, ushort color);
   }
}
