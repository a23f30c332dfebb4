/*
 * A tool that registers a ChartResourceFinderService as IChartResourceFinderService, after the
 * base registrations have run.
 */
using Core.Api.DI;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ChartResourceFinder
{
    [PeldevioTool]    
    public class ChartResourceFinderToolIde : ToolBaseIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IChartResourceFinderService>(new ChartResourceFinderService());
        }
    }
}
