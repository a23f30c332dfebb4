/*
 * Kinds of storage node: USB, SD card or application data.
 */
namespace Peldevio.ApplicationFramework.Tools.StorageSelector.Model
{
  public enum NodeType
  {
    Usb,
    SdCard,
    AppData
  }
}
