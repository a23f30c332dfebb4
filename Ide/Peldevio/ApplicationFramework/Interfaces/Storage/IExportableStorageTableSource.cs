namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// A storage table source whose table the database export action can export.
    /// </summary>
    public interface IExportableStorageTableSource : IStorageTableSourceIde
    {
    }
}
