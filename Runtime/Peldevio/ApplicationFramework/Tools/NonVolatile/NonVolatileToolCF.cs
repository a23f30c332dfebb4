/*
 * Creates a NonVolatileServiceCF, registers it as INonVolatileService, starts it on Run and
 * disposes it on Stop; RegisterServices must have run first, since Run and Stop use the field it
 * sets.
 */
namespace Peldevio.ApplicationFramework.Tools.NonVolatile
{
    using System;
    using Core.Api.Service;
    using Core.Api.Tools;
    using Interfaces;
    using Common.Tools;
    using Tools.Storage;

    [DependentUponAttribute(typeof(StorageClientToolCF))]
    public class NonVolatileToolCF : ToolBase
    {
        private INonVolatileService m_ServiceToRegister;

        public NonVolatileToolCF()
        {
            
        }

        #region Overridden

        /// <summary>
        /// Registers services with the cf service container.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            this.m_ServiceToRegister = new NonVolatileServiceCF();
            this.RegisterService<INonVolatileService>(this.m_ServiceToRegister);
        }

        protected override void Init()
        {
            this.Name = "NonVolatileToolCF";

            base.Init();
        }

        protected override void Run()
        {
            base.Run();

            // Data item events are connected only once the OPC client service raises
            // ControllersInitialized, while the service itself is started right away below.
            ServiceContainerCF.GetService<IOpcClientServiceCF>().ControllersInitialized += (sender, e) =>
            {
                this.m_ServiceToRegister.ConnectToDataItemEvent();
            };

            this.m_ServiceToRegister.Run();
        }

        protected override void Stop()
        {
            // The base tool stops first, and the service is disposed afterwards.
            base.Stop();

            //disposes INonVolatileService
            this.m_ServiceToRegister.DisposeDisposable();
        }

        #endregion
    }
}
