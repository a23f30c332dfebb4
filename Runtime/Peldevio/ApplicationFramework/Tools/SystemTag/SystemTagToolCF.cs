/*
 * Tool declared dependent on OpcClientToolCF. It registers a monitor brightness channel, a drive
 * CIM service and the system tag service, and at run time starts the system tag service so that it
 * can raise Ready after controller initialization.
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Storage;
using Peldevio.ApplicationFramework.Tools.StorageSelector.DriveInfo;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
    [DependentUpon(new[] { typeof(OpcClientToolCF) })]
    public class SystemTagToolCF : ToolBase
    {
        private ISystemTagServiceCF _systemTagService;

        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IChannelInfo>(new MonitorBrightnessControl());
            RegisterService<IDriveCimService>(new DriveCimService());
            // Kept in a field because Run must start the same instance that was registered, which
            // assumes RegisterServices ran before Run.
            _systemTagService = new SystemTagServiceCF();
            RegisterService<ISystemTagServiceCF>(_systemTagService);
        }

        protected override void Run()
        {
            base.Run();
            _systemTagService.Run();
        }
    }
}
