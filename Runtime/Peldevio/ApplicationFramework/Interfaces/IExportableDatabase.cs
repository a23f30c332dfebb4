namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides information on exportable databases.
    /// </summary>
    public interface IExportableDatabase
    {
        /// <summary>
        /// Gets the table name of the database.
        /// </summary>
        string TableName { get; }

        /// <summary>
        /// Gets the display group of the database.
        /// </summary>
        string DisplayGroup { get; }

        /// <summary>
        /// Gets the database display text.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets the database name.
        /// </summary>
        string DatabaseName { get; }
    }
}
