/*
 * Registers a single ToolboxManager as both IToolboxManagerService and the designer
 * IToolboxService, so both lookups share its items and selection. The tool depends on
 * TypeListTool, whose ITypeListService the manager reads when it first populates.
 */
using Core.Api.DI;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.TypeList;

namespace Peldevio.ApplicationFramework.Tools.Toolbox
{
    /// <summary>
    /// Represents the Peldevio toolbox tool, which manages Peldevio's toolbox.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(typeof(TypeListTool))]
    public class ToolboxTool : ToolBaseIde
    {
        /// --------------------------------------------------------------------------
        protected override void RegisterServices()
        {
            // One instance is shared by both registrations below.
            var toolboxManager = new ToolboxManager();

            // Peldevio tools
            RegisterService<IToolboxManagerService>(toolboxManager);

            // ServiceLocator
            base.RegisterService<System.Drawing.Design.IToolboxService>(toolboxManager);

            // The base registration runs after this tool's own services are registered.
            base.RegisterServices();
        }

        /// --------------------------------------------------------------------------
        protected override void Init()
        {
            // The name is set before base initialization runs.
            this.Name = "Toolbox";

            base.Init();
        }
    }
}
