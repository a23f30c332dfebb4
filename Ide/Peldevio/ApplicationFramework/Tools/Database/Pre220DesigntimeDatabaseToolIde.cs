/*
 * Registers a service for pre-220 designtime databases as a named tool. Init gives the tool its
 * name and RegisterServices adds the service instance.
 */
namespace Peldevio.ApplicationFramework.Tools.Database
{
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.DI;

    [PeldevioTool]
    public class Pre220DesigntimeDatabaseToolIde : ToolBaseIde
    {
        protected override void Init()
        {
            // Set before base.Init, so the base initialization already sees this name.
            this.Name = "Pre220DesigntimeDatabaseTool";

            base.Init();
        }

        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Each call creates a new service instance and registers it under the interface.
            var service = new Pre220DesigntimeDatabaseServiceIde();
            this.RegisterService<IPre220DesigntimeDatabaseServiceIde>(service);
        }
    }
}
