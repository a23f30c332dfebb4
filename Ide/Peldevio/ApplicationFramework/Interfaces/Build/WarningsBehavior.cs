namespace Peldevio.ApplicationFramework.Interfaces.Build
{
    /// <summary>
    /// How the build reports the warnings of the project's scripts.
    /// </summary>
    public enum WarningsBehavior
    {
        Ignore,
        ShowAsWarning,
        ShowAsError,

        // Other names the callers use for the same choices.
        TreatAsErrors = ShowAsError,
        ShowNotificationsForNewWarningsOnly = ShowAsWarning,
    }
}
