namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// A storage table source as the IDE lists it.
    /// </summary>
    public interface IStorageTableSourceIde : IStorageTableSource
    {
        bool CsvFileInRoot { get; }
    }
}
