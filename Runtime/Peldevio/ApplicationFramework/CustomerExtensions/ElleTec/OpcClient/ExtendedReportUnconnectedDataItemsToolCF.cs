/*
 * Hosts the report service as a tool. The service is created and registered only when
 * ExtendedReportUnconnectedDataItemsFeature is activated. Run and Stop are forwarded to it before
 * the base tool's own steps, so with the feature off the tool does only the base work.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ElleTec.OpcClient
{
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.CustomerExtensions.ElleTec.Interfaces;
    using Core.Api.Feature;
    using Core.Api.Service;

    public class ExtendedReportUnconnectedDataItemsToolCF : ToolBase
    {
        private IExtendedReportUnconnectedDataItemsService _service;

        protected override void Init()
        {
            base.Init();
            this.Name = typeof (ExtendedReportUnconnectedDataItemsServiceCF).Name;
        }

        protected override void RegisterServices()
        {
            if (ServiceContainerCF.GetService<IFeatureSecurityService>().IsActivated<ExtendedReportUnconnectedDataItemsFeature>())
            {
                this._service = new ExtendedReportUnconnectedDataItemsServiceCF();
                // Any earlier registration for the interface is removed before this instance is
                // added.
                ServiceContainerCF.Instance.RemoveService(typeof(IExtendedReportUnconnectedDataItemsService));
                ServiceContainerCF.Instance.AddService(typeof(IExtendedReportUnconnectedDataItemsService), this._service);
            }

            base.RegisterServices();
        }

        protected override void Run()
        {
            if (this._service != null)
            {
                this._service.Run();
            }

            base.Run();
        }

        protected override void Stop()
        {
            if (this._service != null)
            {
                this._service.Stop();
            }

            base.Stop();
        }
    }
}
