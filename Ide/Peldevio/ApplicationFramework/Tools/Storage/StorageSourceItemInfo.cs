using System;
using Peldevio.ApplicationFramework.Interfaces.Storage;

namespace Peldevio.ApplicationFramework.Tools.Storage
{
    /// <summary>
    /// A table source designer's table as listed: named by its table, grouped by its display group.
    /// </summary>
    internal sealed class StorageSourceItemInfo : IStorageSourceItemInfo
    {
        public StorageSourceItemInfo(IStorageTableSourceIde designer, Type designerType)
        {
            Name = designer.TableName;
            Group = designer.DisplayGroup;
            DatabaseName = designer.DatabaseName;
            FolderName = designer.FolderName;
            CsvFileInRoot = designer.CsvFileInRoot;
            DesignerType = designerType;
        }

        public string Name { get; set; }

        public string Group { get; set; }

        public string DatabaseName { get; }

        public string FolderName { get; }

        public bool CsvFileInRoot { get; }

        public Type DesignerType { get; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
