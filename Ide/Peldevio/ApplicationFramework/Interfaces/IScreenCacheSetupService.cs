namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The project's screen cache setting: the default for new screens, and a switch for all
    /// screens of the project.
    /// </summary>
    public interface IScreenCacheSetupService
    {
        bool IsScreenCacheEnabledByDefault { get; set; }

        void ChangeCacheOnAllScreens(bool isCacheable);
    }
}
