using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
   /// <summary>
   /// Found and loaded through the PeldevioTool attribute; it sets its name, then registers the property
   /// sheet service.
   /// </summary>
   [PeldevioTool]
   public class PropertySheetTool : ToolBaseIde
   {
      protected override void Init()
      {
         Name = "PropertySheetTool";
         base.Init();
      }

      protected override void RegisterServices()
      {
         // One service instance is registered here; it creates its providers anew for each call.
         RegisterService<IPropertySheetService>(new PropertySheetService());

         base.RegisterServices();
      }

   }
}
