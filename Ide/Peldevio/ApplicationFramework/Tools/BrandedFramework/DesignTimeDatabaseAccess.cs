using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Data;

namespace Peldevio.ApplicationFramework.Tools.BrandedFramework
{
	/// <summary>
	/// A class that can perform database access.
	/// </summary>
	internal class DesignTimeDatabaseAccess
    {
        /// <summary>
        /// Reads the configured values from the specified database file.
        /// </summary>
        /// <param name="pFilePath">Path to the database file.</param>
        /// <returns>The values read, or an empty sequence if the file does not exist.</returns>
		public IEnumerable<string> FireSQLSelectAction(string pFilePath)
		{
			// A missing file returns an empty sequence instead of letting SQLite create a new
			// database at that path.
			if ( string.IsNullOrWhiteSpace(pFilePath) || ! File.Exists(pFilePath) )
			{
				return Array.Empty<string>();
			}

			List<string> retVal = new List<string>();
			using SqliteConnection connection = new SqliteConnection(string.Format(CultureInfo.InvariantCulture, @"Data Source={0}", pFilePath.Replace( @"\", "/" ) ) );
			connection.Open();
			using SqliteCommand command = connection.CreateCommand();
            // Every row matching the key is returned, so callers get an empty list when the key is
            // absent and several values if it repeats.
            command.CommandText = @"SELECT v FROM d WHERE (k = 'ConfigurationComputerUseCodesys3');";
            command.Prepare();
            using SqliteDataReader reader = command.ExecuteReader(CommandBehavior.SingleResult);
            while (reader.Read())
            {
                // A database NULL becomes an empty string through Convert.ToString.
                string result = Convert.ToString(reader["v"]);
                retVal.Add( result );
			}
			return retVal;
		}
	}
}
