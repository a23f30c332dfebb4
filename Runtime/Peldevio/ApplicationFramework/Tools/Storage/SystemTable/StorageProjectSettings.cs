using Peldevio.ApplicationFramework.Storage.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Tools.Storage.SystemTable
{
    public sealed class StorageProjectSettings : IStorableItem
    {
        /// <summary>
        /// The name for the storage table.
        /// </summary>
        public const string TableName = "PELDEVIO_SYSTEM_PROJECT_SETTINGS";

        /// <summary>
        /// Creates a new instance of <see cref="StorageProjectSettings"/>
        /// </summary>
        /// <param name="projectId">The <see cref="Guid"/> of the project.</param>
        /// <param name="designerVersion">The designer version.</param>
        public StorageProjectSettings(Guid projectId, Version designerVersion)
        {
            if (designerVersion == null)
                throw new ArgumentException("", nameof(designerVersion));

            Guid = projectId.ToString();
            Version = designerVersion.ToString();
        }

        /// <summary>
        /// The GUID as a string.
        /// </summary>
        [StoragePersist(true)]
        public string Guid { get; set; }

        /// <summary>
        /// The designer version as a string.
        /// </summary>
        [StoragePersist()]
        public string Version { get; set; }

        private object PrimaryKey { get => Guid; }

        /// <summary>
        /// Creates an instance of <see cref="StorageProjectSettings"/> from an <see cref="IDataReader"/> of the storage table.
        /// </summary>
        public static IEnumerable<StorageProjectSettings> Create(IDataReader reader)
        {
            IList<StorageProjectSettings> returnValue = new List<StorageProjectSettings>();

            while (reader.Read())
            {
                string projectId = Convert.ToString(reader[0], CultureInfo.InvariantCulture);
                string version = Convert.ToString(reader[1], CultureInfo.InvariantCulture);

                returnValue.Add(new StorageProjectSettings(new Guid(projectId), new Version(version)));
            }

            return returnValue;
        }

        #region IStorableItem
        string IStorableItem.TableName { get => TableName; }
        object IStorableItem.PrimaryKey { get => PrimaryKey; }
        #endregion
    }
}
