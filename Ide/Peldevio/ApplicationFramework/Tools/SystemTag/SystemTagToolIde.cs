/*
 * Creates a single system tag service and registers it under both the IDE and the CF service
 * interfaces, then registers the system tag feature as enabled. The tool is declared dependent on
 * the event broker tool and the project manager. The base registrations run before this tool's
 * own.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.SystemTag.Features;

namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
    /// <summary>
    /// ToolIde for SystemTagTool. This tool registers the systemtagservice.
    /// </summary>
    [Export(typeof(ITool))]
    [DependentUpon(typeof(EventBrokerTool), typeof(ProjectManager.ProjectManager))]
    public class SystemTagToolIde : ToolBaseIde
    {
        /// <summary>
        /// Registers the services of this tool.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Target = "Peldevio.ApplicationFramework.Common.ServiceContainerCF.#RegisterService`1<!!0>(!!0)", Justification = "Validated inside RegisterService already.")]
        protected override void RegisterServices()
        {
            base.RegisterServices();

            var systemTagsService = new SystemTagServiceIde();

            RegisterService<ISystemTagServiceIde>(systemTagsService);
            // The same object is registered under both interfaces, so callers of either interface
            // work with one instance and share its state.
            RegisterService<ISystemTagServiceCF>(systemTagsService);
        }

        /// <inheritdoc/>
        protected override void RegisterFeatureAccess()
        {
            base.RegisterFeatureAccess();

            // The feature is constructed with isEnabled set to true, so it is registered as
            // enabled.
            RegisterFeatureAccess(new SystemTagFeature(true));
        }
    }
}
