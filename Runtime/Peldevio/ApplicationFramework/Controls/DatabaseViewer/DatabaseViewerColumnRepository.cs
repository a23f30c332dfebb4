/*
 * Keeps an in-memory list of per-screen column settings backed by a text file with one line per
 * column. The constructor reads the file once. Add, Update and Delete change only the list, and
 * nothing reaches disk until Save or Dispose writes each column's ToString line back. Find and
 * Update identify entries by screen, database, control, table and column name. Before writing, the
 * old file is moved aside, and it is put back if writing throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Controls.DatabaseViewer
{
    /// <summary>
    /// Disposing saves, so a using block persists changes when it exits.
    /// </summary>
    public class DatabaseViewerColumnRepository : IDisposable
    {
        private readonly List<DatabaseViewerColumn> _columns;
        private readonly string _xmlPath;

        public DatabaseViewerColumnRepository(string filePath)
        {
            _xmlPath = filePath;
            _columns = new List<DatabaseViewerColumn>();
            // A missing file leaves the repository empty instead of failing.
            LoadFromCsv();
        }

        public void Add(DatabaseViewerColumn dc)
        {
            _columns.Add(dc);
        }

        public void Update(DatabaseViewerColumn dc)
        {
            var column = dc;
            // Removes every entry with the same five-part key, so duplicates collapse into one and
            // the updated entry moves to the end of the saved order.
            _columns.RemoveAll(c => c.ColumnName == column.ColumnName && c.Control == column.Control &&
                                    c.Database == column.Database && c.Screen == column.Screen && c.Table == column.Table);
            Add(column);
        }

        public void Delete(DatabaseViewerColumn dc)
        {
            // Removes only the first entry equal to dc under the column type's own equality, not
            // by the five-part key that Update uses.
            _columns.Remove(dc);
        }

        public void Save()
        {
            SaveToCsv();
        }

        public DatabaseViewerColumn Find(DatabaseViewerColumn column)
        {
            return Find(column.Screen, column.Database, column.Control, column.Table, column.ColumnName);
        }

        public DatabaseViewerColumn Find(string screen, string database, string control, string table, string columnName)
        {
            // Returns null when no entry matches all five values, which are compared
            // case-sensitively.
            var match = _columns.FirstOrDefault(c => c.Screen == screen && c.Database == database &&
                                                     c.Control == control && c.Table == table && c.ColumnName == columnName);
            return match;
        }

        public IList<DatabaseViewerColumn> LoadComponentDatabaseViewerColumns(string componentName = null)
        {
            if (string.IsNullOrEmpty(componentName))
            {
                // A null or empty name returns a copy of every column, so callers can change the
                // result without touching the repository.
                return new List<DatabaseViewerColumn>(_columns);
            }
            var matching = _columns.Where(c => c.Control == componentName);
            // Materializes the query so the caller gets a list instead of a lazy view over the
            // live collection.
            if (!(matching is IList<DatabaseViewerColumn>))
            {
                return matching.ToList();
            }

            return (IList<DatabaseViewerColumn>)matching;
        }

        public IList<DatabaseViewerColumn> LoadComponentDatabaseViewerColumns(string screenName, string componentName)
        {
            var matching = _columns.Where(c => c.Screen == screenName && c.Control == componentName);
            if (!(matching is IList<DatabaseViewerColumn>))
            {
                return matching.ToList();
            }

            return (IList<DatabaseViewerColumn>)matching;
        }

        private void LoadFromCsv()
        {
            if (!File.Exists(_xmlPath))
            {
                return;
            }
            using (var stream = new FileStream(_xmlPath, FileMode.Open, FileAccess.Read))
            using (var sr = new StreamReader(stream))
            {
                while (!sr.EndOfStream)
                {
                    // Lines that Parse turns into null are skipped without error.
                    var column = DatabaseViewerColumn.Parse(sr.ReadLine());
                    if (column != null)
                    {
                        _columns.Add(column);
                    }
                }
            }
        }

        private void SaveToCsv()
        {
            // With no columns nothing is written, so emptying the repository leaves the previous
            // file on disk.
            if (_columns.Count <= 0)
            {
                return;
            }
            var backupPath = String.Empty;
            if (File.Exists(_xmlPath))
            {
                // The backup name swaps the extension for ".1" and drops the directory, e.g.
                // "data/cols.csv" becomes "cols.1", resolved against the current directory.
                backupPath = string.Format(@"{0}.1", Path.GetFileNameWithoutExtension(_xmlPath));
                if (File.Exists(backupPath))
                {
                    File.Delete(backupPath);
                }
                File.Move(_xmlPath, backupPath);
            }
            try
            {
                using (var stream = new FileStream(_xmlPath, FileMode.Create, FileAccess.ReadWrite))
                using (var sw = new StreamWriter(stream))
                {
                    foreach (var column in _columns)
                    {
                        sw.WriteLine(column.ToString());
                    }
                }
            }
            catch (Exception)
            {
                // After a failed write the partial file is replaced by the backup, and the
                // exception is not rethrown.
                if (File.Exists(backupPath))
                {
                    if (File.Exists(_xmlPath))
                    {
                        File.Delete(_xmlPath);
                    }
                    File.Move(backupPath, _xmlPath);
                }
            }
        }

        public void Dispose()
        {
            // Disposal writes changes even if Save was never called.
            SaveToCsv();
        }
    }
}
