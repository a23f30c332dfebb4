namespace Peldevio.ApplicationFramework.Tools.Storage
{
    using System.Collections.Generic;
    using System.Linq;
    using System;

    using Peldevio.ApplicationFramework.Interfaces.Storage;
    using Peldevio.ApplicationFramework.Tools.Storage.SystemTable;

    /// <summary>
    /// Represents the table version information from <see cref="IStorage"/>.
    /// </summary>
    public class StorageTableVersions : IStorageTableVersions
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of this type.
        /// </summary>
        /// <remarks>Used for serialization and deserialization.</remarks>
        public StorageTableVersions()
        {
        }

        /// <summary>
        /// Creates a new instance of this type.
        /// </summary>
        public StorageTableVersions(Guid projectGuid, IEnumerable<IStorageTableVersion> versions)
        {
            this.ProjectGuid = projectGuid;
            this.Versions = versions.Cast<StorageTableVersion>().ToList();
        }

        #endregion Constructors

        #region Properties

        /// <inheritdoc />
        public Guid ProjectGuid { get; set; }

        /// <inheritdoc />
        public List<StorageTableVersion> Versions { get; set; }

        #endregion Properties

        #region Interface implementation

        /// <inheritdoc />
        Guid IStorageTableVersions.ProjectGuid => this.ProjectGuid;

        /// <inheritdoc />
        IEnumerable<IStorageTableVersion> IStorageTableVersions.Versions
        {
            get
            {
                return this.Versions.ToArray();
            }
        }

        #endregion Interface implementation
    }
}
