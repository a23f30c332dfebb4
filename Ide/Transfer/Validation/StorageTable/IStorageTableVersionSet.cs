using System;
using System.Collections.Generic;

namespace Transfer.Validation.StorageTable
{
    /// <summary>
    /// The storage table versions of one project.
    /// </summary>
    public interface IStorageTableVersionSet
    {
        /// <summary>
        /// The project's guid.
        /// </summary>
        Guid Version2 { get; }

        IEnumerable<IStorageTableVersion> Tables { get; }
    }
}
