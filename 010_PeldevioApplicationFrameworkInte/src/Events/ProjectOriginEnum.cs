namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// Tells whether a project was newly created or loaded from disk.
    /// </summary>
    public enum ProjectOriginEnum
    {
        Created,
        Loaded
    }
}
