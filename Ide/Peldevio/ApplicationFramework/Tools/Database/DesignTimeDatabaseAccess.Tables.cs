using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Database
{
    internal partial class DesignTimeDatabaseAccess
    {
        /// <summary>
        /// The table names of a 3.x database file, read at design time without changing the file;
        /// a missing file gives no names.
        /// </summary>
        public IEnumerable<string> GetTableNames3xDT(string databasePath)
        {
            if (string.IsNullOrWhiteSpace(databasePath) || !File.Exists(databasePath))
            {
                return Array.Empty<string>();
            }

            var result = new List<string>();
            using (var connection = new SQLiteConnection(string.Format(CultureInfo.InvariantCulture, "Data Source={0};Read Only=True", databasePath)))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name";
                    using (var reader = command.ExecuteReader(CommandBehavior.SingleResult))
                    {
                        while (reader.Read())
                        {
                            result.Add(Convert.ToString(reader["name"], CultureInfo.InvariantCulture));
                        }
                    }
                }
            }

            return result;
        }
    }
}
