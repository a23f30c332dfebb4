namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// Tells whether a project was newly created or loaded from disk.
    /// </summary>
    public enum ProjectOriginEnum
    {
        Created,
        Loaded,

        // Other names the callers use for the same origins.
        New = Created,
        Newly = Created,
        CreateOrCloneProject = Created,
        Open = Loaded,
        OpenedFromFile = Loaded,
    }
}
