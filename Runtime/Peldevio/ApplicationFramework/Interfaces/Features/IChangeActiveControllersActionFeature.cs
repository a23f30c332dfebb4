using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Interfaces.Features
{
    /// <summary>
    /// The feature that makes the Change Active Controllers action available.
    /// </summary>
    public interface IChangeActiveControllersActionFeature : IFeature
    {
    }
}
