namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Empties the runtime database.
    /// </summary>
    public interface IDatabaseCleanupService
    {
        void CleanupDatabase();
    }
}
