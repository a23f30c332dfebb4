using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Databse path parameter
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DatabaseParams
    {
        /// <summary>
        /// Main database filepath
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string MainDatabaseFilepath { get; set; }

        /// <summary>
        /// AuditTrail database filepath
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string AuditTrailDatabaseFilepath { get; set; }

        /// <summary>
        /// NonVolatile database filepath
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string NonVolatileDatabaseFilepath { get; set; }
    }
}
