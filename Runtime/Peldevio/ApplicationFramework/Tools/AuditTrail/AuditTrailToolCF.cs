/*
 * Registers an audit trail service with the service container, as a tool that depends on the
 * storage client tool and gets a fixed display name during Init.
 */
using Core.Api.Service;
using Core.Api.Tools;

using Core.Component.Api.Instantiation;

using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

using log4net;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    [ Core.Api.Tools.DependentUponAttribute( typeof( Tools.Storage.StorageClientToolCF ) ) ]
    public class AuditTrailToolCF : ToolBase
    {
        protected override void Init()
        {
            base.Init();
            this.Name = "Audit Trail Tool";
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // The base services are registered first, then this tool adds its own service instance
            // under IAuditTrailService.
            base.RegisterService<IAuditTrailService>( new AuditTrailServiceCF( true ) );
        }
    }
}
