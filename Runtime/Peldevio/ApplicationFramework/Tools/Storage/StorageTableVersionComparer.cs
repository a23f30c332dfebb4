namespace Peldevio.ApplicationFramework.Tools.Storage
{
    using System.Collections.Generic;
    using System;

    using Peldevio.ApplicationFramework.Interfaces.Storage;

    /// <summary>
    /// Provides a comparer for the <see cref="IStorageTableVersion"/> interface.
    /// </summary>
    /// <remarks>
    /// Table names, GUIDs, Schema Versions and Data Versions are all taken into consideration to compare the <see cref="IStorageTableVersion"/> items.
    /// </remarks>
    public class StorageTableVersionComparer : IEqualityComparer<IStorageTableVersion>
    {
        #region Fields

        /// <summary>
        /// Whether or not the schema version should be part of the comparison for equality.
        /// </summary>
        private readonly bool compareOnSchemaVersion;

        /// <summary>
        /// Whether or not the schema version is required to be different.
        /// </summary>
        private readonly bool schemaVersionNeedsToHaveChangedForEquality;

        /// <summary>
        /// Whether or not the data version should be part of the comparison for equality.
        /// </summary>
        private readonly bool compareOnDataVersion;

        /// <summary>
        /// Whether or not the data version is required to be different.
        /// </summary>
        private readonly bool dataVersionNeedsToHaveChangedForEquality;

        /// <summary>
        /// Whether or not the table name should be part of the comparison for equality.
        /// </summary>
        private readonly bool compareOnStorageTableName;

        /// <summary>
        /// Whether or not the table name is required to be different.
        /// </summary>
        private readonly bool storageTableNameNeedsToHaveChangedForEquality;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates a new instance of the type <see cref="StorageTableVersionComparer"/>.
        /// </summary>
        public StorageTableVersionComparer(bool compareOnSchemaVersion = true, bool schemaVersionNeedsToHaveChangedForEquality = false, bool compareOnDataVersion = false, bool dataVersionNeedsToHaveChangedForEquality = false, bool compareOnStorageTableName = true, bool storageTableNameNeedsToHaveChangedForEquality = false)
        {
            this.compareOnSchemaVersion = compareOnSchemaVersion;

            this.schemaVersionNeedsToHaveChangedForEquality = schemaVersionNeedsToHaveChangedForEquality;

            this.compareOnDataVersion = compareOnDataVersion;

            this.dataVersionNeedsToHaveChangedForEquality = dataVersionNeedsToHaveChangedForEquality;

            this.compareOnStorageTableName = compareOnStorageTableName;

            this.storageTableNameNeedsToHaveChangedForEquality = storageTableNameNeedsToHaveChangedForEquality;
        }

        #endregion Constructors

        #region Methods

        private bool Equals(IStorageTableVersion x, IStorageTableVersion y)
        {
            bool result = false;

            if (x.Guid == null && y.Guid == null)
            {
                result = !this.storageTableNameNeedsToHaveChangedForEquality && x.StorageTableName.Equals(y.StorageTableName);
            }
            else
            {
                result = x.Guid.Equals(y.Guid);

                if (this.compareOnStorageTableName && result)
                {
                    result = this.storageTableNameNeedsToHaveChangedForEquality ? !x.StorageTableName.Equals(y.StorageTableName) : x.StorageTableName.Equals(y.StorageTableName);
                }
            }

            if (this.compareOnSchemaVersion)
            {
                result = result && (this.schemaVersionNeedsToHaveChangedForEquality ? !x.SchemaVersion.Equals(y.SchemaVersion) : x.SchemaVersion.Equals(y.SchemaVersion));
            }

            if (this.compareOnDataVersion)
            {
                result = result && (this.dataVersionNeedsToHaveChangedForEquality ? !x.DataVersionDesignTime.Equals(y.DataVersionDesignTime) : x.DataVersionDesignTime.Equals(y.DataVersionDesignTime));
            }

            return result;
        }

        private static int GetHashCode(IStorageTableVersion obj)
        {
            return obj.Guid == null ? obj.StorageTableName.GetHashCode() : obj.Guid.GetHashCode();
        }

        #endregion Methods

        #region Interface implementation

        /// <inheritdoc />
        bool IEqualityComparer<IStorageTableVersion>.Equals(IStorageTableVersion x, IStorageTableVersion y)
        {
            return this.Equals(x, y);
        }

        /// <inheritdoc />
        int IEqualityComparer<IStorageTableVersion>.GetHashCode(IStorageTableVersion obj)
        {
            return GetHashCode(obj);
        }

        #endregion Interface implementation
    }
}
