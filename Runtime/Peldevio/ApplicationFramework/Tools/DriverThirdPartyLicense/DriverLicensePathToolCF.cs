/*
 * Tool that registers a DriverLicensePathServiceCF as IDriverLicensePathServiceCF and sets its own
 * name after base initialization.
 */
using Core.Api.DI;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.DriverThirdPartyLicense
{
    /// <summary>
    /// 驱动和加密狗授权文件的服务工具
    /// Service tool for the driver and security key
    /// </summary>
    [PeldevioTool]
    public sealed class DriverLicensePathToolCF : ToolBase
    {
        protected override void RegisterServices()
        {
            // Unlike Init, this override does not call the base implementation.
            base.RegisterService<IDriverLicensePathServiceCF>(new DriverLicensePathServiceCF());
        }

        protected override void Init()
        {
            base.Init();
            // Assigned after base.Init, so this name replaces any name the base call sets.
            base.Name = "DRIVER_LICENSE_PATH_TOOL";
        }
    }
}
