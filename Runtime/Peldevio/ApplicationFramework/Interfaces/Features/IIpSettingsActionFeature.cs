using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Interfaces.Features
{
    /// <summary>
    /// The feature that makes the IP settings action available.
    /// </summary>
    public interface IIpSettingsActionFeature : IFeature
    {
    }
}
