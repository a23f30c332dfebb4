#region Using Directives

using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using Peldevio.ApplicationFramework.Storage.Common;
using Storage.Providers.CommonDatabase;

#endregion

internal partial class SqliteStorage : CommonDatabaseBase
{
    #region Private Operations

    /// <summary>
    /// Verifies the database file, retrying after a delay when the check fails with a retryable error.
    /// </summary>
    private VerificationResult VerifyWithRetry(bool repair, bool isReadOnly)
    {

        lock (DatabaseAccessLock)
        {
            // The result is reset to Final at the start of each pass, so a pass that throws
            // without setting Corrupt ends the loop with Final.
            VerificationResult verificationResult = VerificationResult.Final;

            int count = 0;

            do
            {
                try
                {
                    verificationResult = VerificationResult.Final;

                    ConfigureConnection(repair, isReadOnly);

                    if (RunIntegrityCheck())
                    {
                        verificationResult = VerificationResult.Succes;
                    }
                }
                catch (SQLiteException sQLiteException)
                {
                    // A SQLiteException that IsBusyOrFullError accepts marks the pass as Corrupt,
                    // and that value is the only one that triggers another pass. Every caught
                    // error is still handed to HandleSqliteError whether or not a retry follows.
                    if (IsBusyOrFullError(sQLiteException))
                    {
                        verificationResult = VerificationResult.Corrupt;
                    }

                    HandleSqliteError(sQLiteException, null);
                }
                catch (StorageException storageException)
                {
                    // A StorageException caused by a StorageLockingException is retried in the
                    // same way as the SQLite errors above.
                    if (storageException.InnerException is StorageLockingException)
                    {
                        verificationResult = VerificationResult.Corrupt;
                    }

                    HandleSqliteError(storageException, null);
                }
                finally
                {
                    // The connection is closed after every pass, including a failed one, because
                    // RunIntegrityCheck opens it and does not close it.
                    if (GetConnection(isReadOnly).State != ConnectionState.Closed)
                    {
                        GetConnection(isReadOnly).Close();
                    }
                }

                if (verificationResult == VerificationResult.Corrupt)
                {
                    count++;

                    LogError(Storage.Providers.CommonDatabase.Resources.RetryingAfterCorruptError);


                    // The delay grows with the retry count: 2 s after the first Corrupt pass, then
                    // 4 s, 6 s and 8 s. With the loop bound of count <= 3 there are at most four
                    // passes, and the fourth failure still sleeps 8 s before the loop exits.
                    Thread.Sleep(count * 2 * 1000);
                }
            }
            while (verificationResult == VerificationResult.Corrupt && count <= 3);

            // Both Final and a Corrupt result left after the last retry are logged as an integrity
            // failure and returned to the caller unchanged.
            if (verificationResult != VerificationResult.Succes)
            {
                LogError(Storage.Providers.CommonDatabase.Resources.StorageIntegrity);
            }

            return verificationResult;
        }
    }

    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SetJournalSizeLimit")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SQLiteDatabaseManager")]
    private void SetJournalSizeLimit(long value)
    {
        // The requested value is written and then read back. A null reading converts to 0, so it
        // matches only a requested limit of 0.
        ExecuteScalar("PRAGMA SetJournalSizeLimit = " + value.ToString(CultureInfo.InvariantCulture), false);

        if (Convert.ToInt64(ExecuteScalar("PRAGMA GetJournalSizeLimit", false), CultureInfo.InvariantCulture) != value)
        {
            ThrowTableError(string.Format(CultureInfo.InvariantCulture, RajSQLiteProtResources.SQLiteDatabaseManager_SetJournalSizeLimit_Expected_value_differs_from_actual_value, value));
        }
    }

    private int GetPageSize()
    {
        // The value is formatted and parsed with InvariantCulture, so the result does not depend
        // on the thread's culture.
        return Convert.ToInt32(ExecuteScalar("PRAGMA GetPageSize", false), CultureInfo.InvariantCulture);
    }

    private int GetPageCount()
    {
        return Convert.ToInt32(ExecuteScalar("PRAGMA GetMaxPageCount", false), CultureInfo.InvariantCulture);
    }

    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SQLiteDatabaseManager")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SetPageSize")]
    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    private void SetPageSize(int value)
    {
        int oldValue;

        ExecuteScalar("PRAGMA SetPageSize = " + value.ToString(CultureInfo.InvariantCulture), false);

        // checking that the it is OK to continue
        oldValue = GetPageSize();

        if (oldValue != value)
        {
            // The message includes both the requested size and the size that was read back.
            ThrowTableError(string.Format(CultureInfo.InvariantCulture, RajSQLiteProtResources.SQLiteDatabaseManager_SetPageSize_PageSizeDidNotBecome, value, oldValue));
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "reindex")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "integritycheck")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "quickcheck")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SQLiteDatabaseManager")]
    private bool RunIntegrityCheck()
    {
        lock (DatabaseAccessLock)
        {
            LogInfo(Resources.Message_CheckingForFailures);

            // The read-write connection is opened here and left open. VerifyWithRetry closes it in
            // its finally block.
            OpenDatabaseConnection(false);

            try
            {
                // If the first check fails, indexes are rebuilt and the check is run once more;
                // only that second result is returned. A SQLiteException from either check is
                // logged and gives false. Any other exception goes up to the caller.
                if (CheckQuickIntegrity())
                {
                    return true;
                }

                LogInfo(Resources.Message_CheckFailedRetrying);

                RunCheckpoint();

                return CheckQuickIntegrity();
            }

            catch (SQLiteException sQLiteException)
            {
                LogError(Resources.Message_DataBaseCorrupted + sQLiteException.Message);

                return false;
            }

        }
    }

    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "integritycheck")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "quickcheck")]
    private bool CheckQuickIntegrity()
    {
        string checkToExecute;

        if (IsWindowsCe)
        {
            checkToExecute = "PRAGMA quick_check";

        }
        else
        {
            checkToExecute = "PRAGMA integrity_check";
        }

        string integritySqlQueryResult =
            Convert.ToString(ExecuteScalar(checkToExecute, false), CultureInfo.InvariantCulture);

        // The comparison with Resources.Ok ignores case. Any other text fails the check, and the
        // query name and returned text are logged.
        if (string.Compare(Resources.Ok, integritySqlQueryResult, StringComparison.OrdinalIgnoreCase) != 0)
        {
            LogError(checkToExecute + Resources.Message_checkFailedWith + integritySqlQueryResult);

            return false;
        }

        LogInfo(Resources.Message_CheckPassed);

        return true;
    }

    private void RunCheckpoint()
    {

        // REINDEX rebuilds every index in the database, so a second integrity check can pass when
        // only index entries were damaged.
        ExecuteScalar("REINDEX", false);
    }

    private void ReadAllRows()
    {
        lock (DatabaseAccessLock)
        {
            OpenDatabaseConnection(false);

            int numCheckPragmaRows = Convert.ToInt32(ExecuteScalar("PRAGMA C.PRAGMACheck", false), CultureInfo.InvariantCulture);

            if (numCheckPragmaRows == 0)
            {
                return;
            }

            using (DbCommand tempCommand = GetConnection(false).CreateCommand())
            {
                tempCommand.CommandText = "SELECT makeAllPagesInPragmaUsed"
                    + "(	type||':'||name||'|'|| "
                    + "coalesce(tbl_name,'')||'|'|| "
                    + "coalesce(sql, '')) FROM C.pragmaCheck";

                using (DbDataReader tempReader = tempCommand.ExecuteReader())
                {
                    // The rows are read and thrown away. Stepping through the reader is what makes
                    // the function run for every row.
                    while (tempReader.Read())
                    {
                    }
                }
            }
        }
    }

    private bool IsWalEnabled()
    {
        int hasFailed;

        ExecuteScalar("PRAGMA C.PRAGMACheck", false);

        hasFailed = Convert.ToInt32(ExecuteScalar("SELECT * FROM C.hasPRAGMACheckErrors", false), CultureInfo.InvariantCulture);

        // Only a scalar of exactly 2 gives true. A null result converts to 0 and gives false.
        return (hasFailed == 2);
    }

    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SetJournalMode")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SQLiteDatabaseManager")]
    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    private void SetJournalMode(JournalMode value)
    {
        string newValue = GetJournalModeName(value);

        // The mode the engine reports is taken from the result of the set statement itself, with
        // no separate read. The comparison ignores case.
        string actualValue = Convert.ToString(ExecuteScalar("PRAGMA SetJournalMode = " + newValue, false), CultureInfo.InvariantCulture);

        if (string.Compare(newValue, actualValue, StringComparison.OrdinalIgnoreCase) != 0)
        {
            ThrowTableError(string.Format(CultureInfo.InvariantCulture, RajSQLiteProtResources.SQLiteDatabaseManager_SetJournalMode_JournalModeDidNotBecome, newValue));
        }
    }

    private bool IsSettingEnabled(bool doNotsetOption = false)
    {
        // The optional flag is passed straight on to ExecuteScalar. The result is true only when
        // the reported journal mode matches Resources.Wal_Mode, ignoring case.
        string journalMode = Convert.ToString(ExecuteScalar("PRAGMA GetJournalMode", doNotsetOption), CultureInfo.InvariantCulture);

        return string.Compare(Resources.Wal_Mode, journalMode, StringComparison.OrdinalIgnoreCase) == 0;
    }

    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SetWalAutoCheckpoint")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SQLiteDatabaseManager")]
    private void SetWalAutoCheckpoint(int value)
    {
        // Like the other setters, this writes the value, reads it back and throws through
        // ThrowTableError on any difference.
        ExecuteScalar("PRAGMA SetWalAutoCheckpoint = " + value.ToString(CultureInfo.InvariantCulture), false);

        if (Convert.ToInt32(ExecuteScalar("PRAGMA GetWalAutoCheckpoint", false), CultureInfo.InvariantCulture) != value)
        {
            ThrowTableError(string.Format(CultureInfo.InvariantCulture, RajSQLiteProtResources.SQLiteDatabaseManager_SetWalAutoCheckpoint_Value_was_not_set, value));
        }
    }

    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SetSynchronous")]
    [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SQLiteDatabaseManager")]
    private void SetSynchronous(SynchronousMode value)
    {
        int oldValue;
        string actualValue;

        string newValue = GetSynchronousModeName(value);

        ExecuteScalar("PRAGMA SetSynchronous = " + newValue, false);

        oldValue = Convert.ToInt32(ExecuteScalar("PRAGMA GetSynchronous", false), CultureInfo.InvariantCulture);

        // The engine reports the mode as a number, so it is mapped back to a mode name before the
        // comparison. For example, requesting Full and reading 2 gives Full's name and succeeds,
        // while reading 1 gives Normal's name and throws. Any number other than 0, 1 or 2 maps to
        // an empty string instead of a mode name.
        switch (oldValue)
        {
            case 0:
                actualValue = GetSynchronousModeName(SynchronousMode.Off);
                break;

            case 1:
                actualValue = GetSynchronousModeName(SynchronousMode.Normal);
                break;

            case 2:
                actualValue = GetSynchronousModeName(SynchronousMode.Full);
                break;

            default:
                actualValue = string.Empty;
                break;

        }

        if (string.Compare(newValue, actualValue, StringComparison.OrdinalIgnoreCase) != 0)
        {
            ThrowTableError(string.Format(CultureInfo.InvariantCulture, RajSQLiteProtResources.SQLiteDatabaseManager_SetSynchronous_SynchronousDidNotBecome, newValue));
        }
    }

    /// <summary>
    /// Closes and disposes the database connection, then creates a new connection object.
    /// </summary>
    /// <param name="disposing">
    /// If True, the connection pool is cleared when the connection flag is enabled.
    /// </param>
    /// <param name="isReadOnly">
    /// Is the database connection opened in read-only mode?
    /// </param>
    [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "object is disposed here")]
    private void CloseConnection2(bool disposing = false, bool isReadOnly = false)
    {
        DbConnection dbc = GetConnection(isReadOnly);

        try
        {
            if (dbc.State != ConnectionState.Closed)
            {
                dbc.Close();
                // The cached table information is cleared only when the connection was open.
                // Closing an already closed connection leaves TableInfos as it is.
                TableInfos.Clear();
            }

            if (disposing)
            {
                if (IsConnectionFlagEnabled)
                {
                    // The cast throws InvalidCastException if the connection is not a
                    // SQLiteConnection. The pool is cleared only when both disposing and
                    // IsConnectionFlagEnabled are true.
                    SQLiteConnection.ClearPool((SQLiteConnection)dbc);
                }
            }

            dbc.Dispose();
        }
        finally
        {
            // A fresh connection of the same kind is created even when closing or disposing
            // throws. After this call, GetConnection returns the new object, not the disposed one.
            if (isReadOnly)
            {
                CreateReadOnlyConnection();
            }
            else
            {
                CreateReadWriteConnection();
            }
        }            
    }

    /// <summary>
    /// Test whether a column exists in a table in the database.
    /// </summary>
    /// <param name="tableName">Name of the SQLite table.</param>
    /// <param name="columnName">Name of the column.</param>
    /// <returns>True, if the table exists and contains the column.</returns>
    private bool HasColumn(string tableName, string columnName)
    {
        // A missing table gives false before the column name is validated or any column names are
        // read.
        if (!TableExists(tableName))
        {
            return false;
        }

        // The column name goes through ValidateIdentifier before the lookup. The match is done by
        // Contains on the collection that GetColumnNames returns.
        ValidateIdentifier(columnName);

        return GetColumnNames(tableName).Contains(columnName);
    }

    #endregion
}
