/*
 * IDE tool that registers a new DriverLicenseService as IDriverLicenseServiceIde and names itself
 * "Driver License".
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DriverLicense;

namespace Peldevio.ApplicationFramework.Tools.ThirdPartyLicense
{
   [PeldevioTool]
   public sealed class DriverLicenseTool : ToolBaseIde
   {
      protected override void RegisterServices()
      {
         this.RegisterService<IDriverLicenseServiceIde>(new DriverLicenseService());
      }

      protected override void Init()
      {
         // The name is assigned after base initialization, so it overrides any name set there.
         base.Init();
         this.Name = "Driver License";
      }
   }
}
