/*
 * Reads the data file names stored in the DATAFILES table of a SQLite database file, which it
 * opens read-only. A blank or missing path gives an empty sequence instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools
{
    internal class DesignTimeDatabaseAccess
    {
        public IEnumerable<string> GetNNFileNames(string dbFile)
        {
            if (string.IsNullOrWhiteSpace(dbFile) || !File.Exists(dbFile))
            {
                return Array.Empty<string>();
            }

            var result = new List<string>();

            // Backslashes become forward slashes before the path goes into the connection string.
            // The connection is disposed only after every row has been copied into the list.
            using (var conn = new SqliteConnection(string.Format(CultureInfo.InvariantCulture, "Data Source={0};Mode=ReadOnly;ForeignKeys=True", dbFile.Replace("\\", "/"))))
            {
                conn.Open();
                using var cmd = conn.CreateCommand();
                cmd.CommandText = @"SELECT DATAFILENAME FROM DATAFILES";
                cmd.Prepare();
                var reader = cmd.ExecuteReader(CommandBehavior.SingleResult);
                while (reader.Read())
                {
                    // Convert.ToString turns a DBNull column value into an empty string, not null.
                    result.Add(Convert.ToString(reader["DATAFILENAME"]));
                }
            }

            return result;
        }
    }
}
