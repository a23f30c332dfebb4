using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Adds reading to the shared import/export settings.
    /// </summary>
    public interface IImportModule : IImportExportModule
    {
        /// <summary>
        /// Imports the specified file header type.
        /// </summary>
        /// <param name="fileHeaderType">Type of the file header.</param>
        /// <returns>IList<Dictionary<string, string>></returns>
        IList<Dictionary<string,string>> Import( ImportExportHeaderTypes fileHeaderType );

        /// <summary>
        /// Imports the specified file header type.
        /// </summary>
        /// <param name="fileHeaderType">Type of the file header.</param>
        /// <returns>String</returns>
        string ImportAsString( ImportExportHeaderTypes fileHeaderType );

        /// <summary>
        /// Gets the properties from file.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <returns></returns>
        string[] GetPropertiesFromFile( string fileName );

        /// <summary>
        /// The first row to read. Whether counting starts at zero or one is left to each
        /// implementation.
        /// </summary>
        int ImportStartRow { get; set; }

        /// <summary>
        /// How many rows to read, starting from ImportStartRow.
        /// </summary>
        int ImportNumberOfRows { get; set; }
    }
}
