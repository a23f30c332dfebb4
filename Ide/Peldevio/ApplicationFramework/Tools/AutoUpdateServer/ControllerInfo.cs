/*
 * A serializable record that holds only a controller name.
 */
namespace Peldevio.ApplicationFramework.Tools.AutoUpdateServer
{
   public class ControllerInfo
   {
      public string Name { get; set; }
   }
}
