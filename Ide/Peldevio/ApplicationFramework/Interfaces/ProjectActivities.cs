namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// What the project manager is currently busy with. Inactive means idle.
    /// </summary>
    public enum ProjectActivities
    {
        Inactive,
        Build,
        Save,

        // The project is being read.
        Loading
    }
}
