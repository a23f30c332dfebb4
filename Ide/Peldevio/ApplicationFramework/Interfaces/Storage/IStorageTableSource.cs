namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// A tool document that keeps its data in a database table (the alarm server, data logger, audit trail and recipe designers).
    /// </summary>
    public interface IStorageTableSource
    {
        string TableName { get; }
        string DisplayGroup { get; }
        string FolderName { get; }
        string Description { get; }
        string DatabaseName { get; }
    }
}
