/*
 * Reads the schema version and the data version from the older system table, which stores its
 * settings as name, type and string value rows. GetPre220SystemTableVersions first checks that the
 * table exists. It then runs two separate queries filtered on the NAME column, mapping rows
 * through CreateSystemItems and parsing the first match's string value as a long. The class is
 * also an IStorableItem keyed by Name.
 */
using log4net;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Resources;

namespace Peldevio.ApplicationFramework.Tools.Storage.SystemTable
{
    public sealed class Pre220SystemTable : IStorableItem
    {
        public const string SystemTableName = "PELDEVIO_SYSTEMTABLE";        

        public Pre220SystemTable(string name, string valueType, string valueAsString)
        {
            Name = name;
            ValueType = valueType;
            ValueAsString = valueAsString;
        }

        [StoragePersist(true)]
        public string Name { get; set; }
        [StoragePersist]
        public string ValueType { get; set; }
        [StoragePersist]
        public string ValueAsString { get; set; }

        private object PrimaryKey { get => Name; }

        /// <summary>
        /// Reads rows until the reader is exhausted and takes the columns by position: 0 is the
        /// name, 1 the value type and 2 the value text, each converted with the invariant culture.
        /// </summary>
        private static IEnumerable<Pre220SystemTable> CreateSystemItems(IDataReader reader)
        {
            var result = new List<Pre220SystemTable>();

            while (reader.Read())
            {
                var name = Convert.ToString(reader[0], CultureInfo.InvariantCulture);
                var type = Convert.ToString(reader[1], CultureInfo.InvariantCulture);
                var value = Convert.ToString(reader[2], CultureInfo.InvariantCulture);
                result.Add(new Pre220SystemTable(name, type, value));
            }

            return result;
        }

        /// <summary>
        /// Gets the version of the database prior to the vNext release.
        /// </summary>
        /// <returns>Returns <see langword="true"/> if the versions could be retrieved, <see langword="false"/> if the original StorageSystemTable doesn't exist.</returns>
        public static bool GetPre220SystemTableVersions(ILog log, IStorage storage, out long schemaVersion, out long dataVersion)
        {
            // Both outputs start at 0, so a missing table, a missing row or a failed read each
            // leaves 0.
            schemaVersion = 0;
            dataVersion = 0;

            if (!storage.Scheme.TableExists(SystemTableName))
            {
                return false;
            }

            // Each lookup has its own try block, so a reader failure on the schema version still
            // lets the data version be read. Only StorageReaderException is caught, so a value
            // that is not a number makes Convert.ToInt64 throw out of the method.
            try
            {
                WhereExpression schemaVersionCriteria = WhereExpression.Where("NAME").IsEqualTo("fileVersion");
                var schemaVersionStorageValue = storage.Query.Select(CreateSystemItems, SystemTableName, schemaVersionCriteria).FirstOrDefault();
                if (schemaVersionStorageValue != null)
                {
                    schemaVersion = Convert.ToInt64(schemaVersionStorageValue.ValueAsString);
                }
            }
            catch (StorageReaderException ex)
            {
                log.Error(ex.Message, ex);
            }

            try
            {
                WhereExpression dataVersionCriteria = WhereExpression.Where("NAME").IsEqualTo("dataVersion");
                var dataVersionStorageValue = storage.Query.Select(CreateSystemItems, SystemTableName, dataVersionCriteria).FirstOrDefault();
                if (dataVersionStorageValue != null)
                {
                    dataVersion = Convert.ToInt64(dataVersionStorageValue.ValueAsString);
                }
            }
            catch (StorageReaderException ex)
            {
                log.Error(ex.Message, ex);
            }

            // Returns true whenever the table exists, even if both values stayed 0.
            return true;
        }

        #region IStorableItem
        string IStorableItem.TableName { get => "PELDEVIO_SYSTEMTABLE"; }
        /// <summary>
        /// Name is the primary key, which matches the StoragePersist(true) mark on Name.
        /// </summary>
        object IStorableItem.PrimaryKey { get => PrimaryKey; }
        #endregion
    }
}
