namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// A storage table source whose table an import action can import into.
    /// </summary>
    public interface IImportableStorageTableSource : IStorageTableSourceIde
    {
    }
}
