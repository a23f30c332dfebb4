using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Finds the resources of a chart by its name (ChartResourceFinderService implements it).
    /// </summary>
    public interface IChartResourceFinderService
    {
        ResourceDictionary GetChartResources(string chartName);
    }
}
