// Stand-in for SQL Server Compact's database file maintenance (System.Data.SqlServerCe): there is no database engine, so each call fails with a SqlCeException.
namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Creates, verifies, repairs, upgrades and shrinks SQL Server Compact database files.
    /// </summary>
    public sealed class SqlCeEngine : IDisposable
    {
        public SqlCeEngine(string connectionString)
        {
            LocalConnectionString = connectionString;
        }

        public string LocalConnectionString { get; set; }

        public void CreateDatabase()
        {
            throw SqlCeException.NoEngine();
        }

        public bool Verify(VerifyOption option)
        {
            throw SqlCeException.NoEngine();
        }

        public void Repair(string connectionString, RepairOption option)
        {
            throw SqlCeException.NoEngine();
        }

        public void Upgrade()
        {
            throw SqlCeException.NoEngine();
        }

        public void Shrink()
        {
            throw SqlCeException.NoEngine();
        }

        public void Dispose()
        {
        }
    }

    public enum VerifyOption
    {
        Default,
        Enhanced
    }

    public enum RepairOption
    {
        RecoverAllPossibleRows
    }
}
