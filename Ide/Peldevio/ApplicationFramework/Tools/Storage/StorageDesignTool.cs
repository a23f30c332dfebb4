/*
 * Sets up the storage design tool. On init it adds the storage service to the action service's
 * action types. Unless the VNext brand is active, it registers the storage provider selection
 * feature before the base registrations.
 */
namespace Peldevio.ApplicationFramework.Tools.Storage
{
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Storage.Features;

    using Peldevio.ApplicationFramework.Storage.Common;

    [Core.Api.DI.PeldevioTool]
    public class StorageDesignTool : ToolBaseIde
    {
        public StorageDesignTool()
        {
            this.Name = "StorageDesignTool";
        }

        /// <summary>
        /// Initialize method.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            var actionService = this.GetService<IActionService>();
            actionService.AddActionTypeFromTool(typeof(IStorageService));
        }

        protected override void RegisterFeatureAccess()
        {
            // Under the VNext brand, neither this feature nor the base features are registered by
            // this override.
            if (!VNextBrandExtension.IsVNextBrand)
            {
                RegisterFeatureAccess(new EnableStorageProviderSelectionFeature());
                base.RegisterFeatureAccess();
            }
        }
    }
}
