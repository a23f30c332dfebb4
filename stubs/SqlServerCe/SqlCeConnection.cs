// Stand-in for SQL Server Compact's connection (System.Data.SqlServerCe): there is no database engine, so opening fails with a SqlCeException.
using System.Data;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to a SQL Server Compact database file. Without an engine it never opens.
    /// </summary>
    public sealed class SqlCeConnection : DbConnection
    {
        private ConnectionState state = ConnectionState.Closed;

        public SqlCeConnection()
        {
            ConnectionString = string.Empty;
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }

        public override string Database
        {
            get { return string.Empty; }
        }

        public override string DataSource
        {
            get { return ConnectionString; }
        }

        public override string ServerVersion
        {
            get { return string.Empty; }
        }

        public override ConnectionState State
        {
            get { return state; }
        }

        public override void Open()
        {
            throw SqlCeException.NoEngine();
        }

        public override void Close()
        {
            state = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw SqlCeException.NoEngine();
        }

        public new SqlCeTransaction BeginTransaction()
        {
            throw SqlCeException.NoEngine();
        }

        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand { Connection = this };
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return BeginTransaction();
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }
    }
}
