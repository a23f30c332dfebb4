using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.Storage
{
    /// <summary>
    /// Lists the project's storage tables (the designers that are table sources) and tells when one
    /// is added, removed or renamed.
    /// </summary>
    public interface IStorageSourceServiceIde
    {
        event EventHandler<TableChangedEventArgs> TableNamesChanged;

        IEnumerable<IStorageSourceItemInfo> GetStorageSourceItemInfos<TFilter>() where TFilter : class, IStorageTableSourceIde;
    }

    /// <summary>
    /// One storage table of the project as the action editors and viewers list it.
    /// </summary>
    public interface IStorageSourceItemInfo : IGroupItem
    {
        string DatabaseName { get; }
        string FolderName { get; }
        bool CsvFileInRoot { get; }
        Type DesignerType { get; }
    }

    public enum TableChange
    {
        TableAdded,
        TableRemoved,
        TableNameChanged
    }

    public class TableChangedEventArgs : EventArgs
    {
        public TableChangedEventArgs(TableChange change)
        {
            Change = change;
        }

        public TableChange Change { get; }
    }
}
