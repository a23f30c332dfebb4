// Stand-in for SQL Server Compact's command (System.Data.SqlServerCe): there is no database engine, so executing fails with a SqlCeException.
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A command against a SQL Server Compact database. Without an engine every execution fails.
    /// </summary>
    public sealed class SqlCeCommand : DbCommand
    {
        public SqlCeCommand()
        {
            CommandText = string.Empty;
        }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        /// <summary>
        /// Gets or sets the index a TableDirect command reads the table through.
        /// </summary>
        public string IndexName { get; set; }

        protected override DbConnection DbConnection { get; set; }

        protected override DbParameterCollection DbParameterCollection
        {
            get { throw new NotSupportedException("The SQL Server Compact stand-in takes no parameters."); }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public SqlCeResultSet ExecuteResultSet(ResultSetOptions options)
        {
            throw SqlCeException.NoEngine();
        }

        public new SqlCeDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior)
        {
            throw SqlCeException.NoEngine();
        }

        public override int ExecuteNonQuery()
        {
            throw SqlCeException.NoEngine();
        }

        public override object ExecuteScalar()
        {
            throw SqlCeException.NoEngine();
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException("The SQL Server Compact stand-in takes no parameters.");
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }
    }
}
