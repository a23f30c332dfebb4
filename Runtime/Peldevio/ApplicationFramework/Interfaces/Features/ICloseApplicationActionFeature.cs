using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Interfaces.Features
{
    /// <summary>
    /// The feature that makes the Close Application action available.
    /// </summary>
    public interface ICloseApplicationActionFeature : IFeature
    {
    }
}
