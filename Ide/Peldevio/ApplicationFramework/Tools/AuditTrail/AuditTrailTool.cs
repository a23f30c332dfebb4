using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Storage;

namespace Peldevio.ApplicationFramework.Tools.AuditTrail
{
    /// <summary>
    /// Can be accessed by the main menu and allow to export/delete AuditTrail entries.
    /// </summary>
    [DependentUpon(typeof(StorageClientTool))]
    public class AuditTrailTool : ToolBase
    {
        #region methods

        /// <summary>
        /// Inits this Instance.
        /// </summary>
        protected override void Init()
        {
            // Call base methods first.
            base.Init();

            // The tool is registered under this name, so changing it changes how the tool is
            // found.
            this.Name = "AuditTrail";
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        protected override void RegisterServices()
        {
            // Base services are registered before the audit trail service.
            base.RegisterServices();

            // Each tool instance registers its own new service instance.
            this.RegisterService<IAuditTrailService>(new AuditTrailService());
        }

        #endregion
    }
}
