namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    using Peldevio.ApplicationFramework.Interfaces.Constants;

    /// <summary>
    /// Empties the runtime database.
    /// </summary>
    public interface IDatabaseCleanupService
    {
        [Action(Name = ActionConstants.CleanupDatabaseActionResourceKey, ActionName = ActionConstants.CleanupDatabaseActionName,
            GroupName = ActionConstants.DatabaseActionGroupName, ReferenceType = ReferenceType.Service)]
        void CleanupDatabase();
    }
}
