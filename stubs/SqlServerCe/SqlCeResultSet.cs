// Stand-in for SQL Server Compact's readers, result sets, records, transactions and data adapter (System.Data.SqlServerCe): without an engine none of them is ever filled, so the readers are abstract.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Reads the rows a <see cref="SqlCeCommand"/> returns.
    /// </summary>
    public abstract class SqlCeDataReader : DbDataReader
    {
    }

    /// <summary>
    /// An updatable, scrollable view of the rows a <see cref="SqlCeCommand"/> returns.
    /// </summary>
    public abstract class SqlCeResultSet : SqlCeDataReader
    {
        public abstract bool Seek(DbSeekOptions seekOptions, params object[] index);

        public abstract SqlCeUpdatableRecord CreateRecord();

        public abstract void Insert(SqlCeUpdatableRecord record);

        public abstract void Update();

        public abstract void Delete();

        public abstract void SetValue(int ordinal, object value);
    }

    /// <summary>
    /// A row to insert through a <see cref="SqlCeResultSet"/>.
    /// </summary>
    public abstract class SqlCeUpdatableRecord : DbDataRecord
    {
        public abstract void SetValue(int ordinal, object value);
    }

    /// <summary>
    /// A transaction on a <see cref="SqlCeConnection"/>.
    /// </summary>
    public abstract class SqlCeTransaction : DbTransaction
    {
        public abstract void Commit(CommitMode mode);
    }

    /// <summary>
    /// Fills data tables from a <see cref="SqlCeCommand"/>.
    /// </summary>
    public sealed class SqlCeDataAdapter : DbDataAdapter
    {
        public SqlCeDataAdapter(SqlCeCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection connection)
            : this(new SqlCeCommand(selectCommandText, connection))
        {
        }
    }

    [Flags]
    public enum ResultSetOptions
    {
        None = 0,
        Updatable = 1,
        Scrollable = 2
    }

    public enum DbSeekOptions
    {
        LastEqual
    }

    public enum CommitMode
    {
        Immediate
    }
}
