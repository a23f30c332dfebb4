namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Default settings of a new project (ProjectDefaultSettingsService and the brand's service implement it).
    /// </summary>
    public interface IProjectDefaultSettingsService
    {
        bool AutomaticallyTurnOfBacklight { get; }
    }
}
