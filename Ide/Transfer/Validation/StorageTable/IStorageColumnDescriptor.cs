using System;

namespace Transfer.Validation.StorageTable
{
    /// <summary>
    /// A column of a storage table: its name and .NET type.
    /// </summary>
    public interface IStorageColumnDescriptor
    {
        string Name { get; set; }

        Type ClrType { get; set; }
    }
}
