// Stand-in for SQL Server Compact's exception and error list (System.Data.SqlServerCe).
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The error SQL Server Compact reports; here it is raised for every call that needs the engine.
    /// </summary>
    [Serializable]
    public sealed class SqlCeException : DbException
    {
        private readonly SqlCeErrorCollection errors;

        public SqlCeException(string message)
            : this(message, 0)
        {
        }

        public SqlCeException(string message, int nativeError)
            : base(message)
        {
            NativeError = nativeError;
            errors = new SqlCeErrorCollection(new SqlCeError(message, nativeError));
        }

        /// <summary>
        /// Gets the engine's error number; 0, since no engine ran.
        /// </summary>
        public int NativeError { get; private set; }

        public SqlCeErrorCollection Errors
        {
            get { return errors; }
        }

        internal static SqlCeException NoEngine()
        {
            return new SqlCeException("SQL Server Compact is not available: this build has a stand-in without a database engine.");
        }
    }

    /// <summary>
    /// One error of a <see cref="SqlCeException"/>.
    /// </summary>
    public sealed class SqlCeError
    {
        internal SqlCeError(string message, int nativeError)
        {
            Message = message;
            NativeError = nativeError;
        }

        public string Message { get; private set; }

        public int NativeError { get; private set; }
    }

    /// <summary>
    /// The errors of a <see cref="SqlCeException"/>.
    /// </summary>
    public sealed class SqlCeErrorCollection : IEnumerable
    {
        private readonly List<SqlCeError> errors;

        internal SqlCeErrorCollection(params SqlCeError[] errors)
        {
            this.errors = new List<SqlCeError>(errors);
        }

        public int Count
        {
            get { return errors.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return errors.GetEnumerator();
        }
    }
}
