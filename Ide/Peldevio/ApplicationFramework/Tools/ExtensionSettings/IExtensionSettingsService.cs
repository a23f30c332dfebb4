using Core.Api.Extensions;

namespace Peldevio.ApplicationFramework.Tools.ExtensionSettings
{
    /// <summary>
    /// Hands out the settings object of each type that extensions keep in the current project.
    /// </summary>
    public interface IExtensionSettingsService
    {
        T GetExtensionSettings<T>() where T : IExtensionSettings;
    }
}
