/*
 * An IDE tool that, during service registration, builds a region manager, gives it adapters for
 * WPF content controls and ribbon groups, and registers it as the IRegionManager service.
 */
using System.ComponentModel.Composition;
using Core.Api.DI;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common.Regions;
using Peldevio.ApplicationFramework.Common.Regions.RegionAdapters;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.WindowManagement;

namespace Peldevio.ApplicationFramework.Tools.Regions
{
    [PeldevioTool]
    public class RegionManagerToolIde : ToolBaseIde
    {
        #region Methods

        /// <summary>
        /// Method for registering the services for this tool.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // The manager is fully set up by CreateRegionManager before registration, so it is
            // never registered without its adapters.
            RegisterService<IRegionManager>(CreateRegionManager());
        }

        private static IRegionManager CreateRegionManager()
        {
            IRegionManager result = new RegionManager();
            // Adapters are keyed by control type; only these two control types get an adapter
            // here.
            result.RegisterRegionAdapter<System.Windows.Controls.ContentControl>(new ContentControlRegionAdapter());
            result.RegisterRegionAdapter<Microsoft.Windows.Controls.Ribbon.RibbonGroup>(new RibbonGroupRegionAdapter());
            return result;
        }

        #endregion
    }
}
