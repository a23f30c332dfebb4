using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Interfaces.Features
{
    /// <summary>
    /// The feature that makes the Set Date/Time action available.
    /// </summary>
    public interface ISetDateTimeActionFeature : IFeature
    {
    }
}
