namespace Transfer.Validation.StorageTable
{
    /// <summary>
    /// How a storage table is named to the user and keyed.
    /// </summary>
    public interface IStorageTableDescriptor
    {
        string DisplayName { get; }

        object TableNameObject { get; }
    }
}
