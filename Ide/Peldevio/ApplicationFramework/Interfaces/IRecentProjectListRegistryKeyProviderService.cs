namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Names the registry key under which the recent-project list is kept (the registry tool and the integrator tools implement it).
    /// </summary>
    public interface IRecentProjectListRegistryKeyProviderService
    {
        string RegistrySubKey { get; }
    }
}
