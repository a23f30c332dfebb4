using System;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// A column of a storage table: its name and .NET type.
    /// </summary>
    public interface IStorageColumnInfo
    {
        string Name { get; set; }

        Type Type { get; set; }
    }
}
