namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// EXTERNAL ACCESS IMPLEMENTED BY
    /// WebServerConfigService
    /// External
    /// </summary>
    public interface IWebServerConfigService
    {
        /// <summary>
        /// Upper limit on concurrent web server sessions.
        /// </summary>
        int MaxSessions { get; }        
    }
}
