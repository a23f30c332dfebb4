using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Interfaces.Features
{
    /// <summary>
    /// The feature that makes the Run action available.
    /// </summary>
    public interface IRunActionFeature : IFeature
    {
    }
}
