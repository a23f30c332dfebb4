/*
 * LED with a colour, a frequency, a name and a data connection.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
  public interface ILed
  {
    LedColor LedColor { get; set; }
    LedFrequency LedFrequency { get; set; }
    string Name { get; set; }
    string DataConnection { get; set; }
  }
}
