using Core.Api.Feature;

namespace Peldevio.ApplicationFramework.Interfaces.Features
{
    /// <summary>
    /// The feature that makes the Show Backlight Settings action available.
    /// </summary>
    public interface IShowBacklightSettingsActionFeature : IFeature
    {
    }
}
