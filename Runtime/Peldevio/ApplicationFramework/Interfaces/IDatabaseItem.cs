/*
 * Describes a row type that names its table and primary key and can build itself from a reader.
 */
using System.Data.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDatabaseItem
    {
        string TableName
        {
            get;
        }

        object PrimaryKey
        {
            get;
        }

        /// <summary>
        /// The columns argument lists the columns in the reader that the new item should be built
        /// from.
        /// </summary>
        IDatabaseItem CreateFromDataReader(DbDataReader reader, string[] columns);
    }
}
