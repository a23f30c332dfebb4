/*
 * Root designer for a data logger document that hands its view type to the base designer and adds
 * helpers to create, copy and rename log items. New names are made unique within the designer
 * host's container. It also presents itself as a storage table source. Each explicit interface
 * member forwards to a protected virtual property, so a derived designer can change the table
 * name, group, folder, description, database name or CSV placement without reimplementing the
 * interfaces.
 */
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    public class DataLoggerRootDesigner : DesignerBase, IExportableStorageTableSource, IStorageTableSourceIde, IStorageTableSource
    {
        public DataLoggerRootDesigner()
            : base(typeof(DataLoggerDesignerView))
        {
        }

        /// <summary>
        /// Read from the root component's site on every access, so the table name always matches
        /// the root component's current name.
        /// </summary>
        protected virtual string DisplayName
        {
            get { return DesignerHost.RootComponent.Site.Name; }
        }

        protected virtual string DisplayGroup
        {
            get { return TextsIde.DataLoggerGroupName; }
        }

        protected virtual string FolderName
        {
            get { return TextsIde.DataLoggerFolderName; }
        }

        protected virtual string Description
        {
            get { return TextsIde.DataLoggerDatabaseExportDescription; }
        }

        protected virtual string DatabaseName
        {
            get { return StorageProviderAbstract.LocalHostTransferFilePrefix; }
        }

        protected virtual bool CsvFileInRoot
        {
            get { return false; }
        }

        /// <summary>
        /// Only the name is set, from the base designer's CreateName for the LogItem type; every
        /// other property keeps the LogItem defaults.
        /// </summary>
        internal LogItem CreateLogItem()
        {
            var logItem = new LogItem();
            logItem.Name = CreateName(typeof (LogItem));

            return logItem;
        }

        /// <summary>
        /// A copy takes just two values from the source: its name, passed to the name service to
        /// get one unused in the container, and its data connection, passed through
        /// GetNextDataConnectionString. Everything else starts from LogItem defaults.
        /// </summary>
        internal LogItem CreateLogItemFrom(ILogItem logItem)
        {
            INameCreationService nameService = GetNameCreationService();

            LogItem newLogItem = new LogItem();
            newLogItem.Name = nameService.CreateName(DesignerHost.Container, logItem.Name);
            newLogItem.DataConnection = GetNextDataConnectionString(logItem.DataConnection);

            return newLogItem;
        }

        /// <summary>
        /// A log item's new name must be valid and unused in the designer's container; when it is
        /// not, the name service's message replaces the text key.
        /// </summary>
        internal bool IsValidName(string oldName, string newName, ref string textKey)
        {
            return GetNameCreationService().IsUniqueAndValidName(newName, DesignerHost.Container, ref textKey);
        }

        #region IStorageTableSource

        string IStorageTableSource.TableName
        {
            get { return DisplayName; }
        }

        string IStorageTableSource.DisplayGroup
        {
            get { return DisplayGroup; }
        }

        string IStorageTableSource.FolderName
        {
            get { return FolderName; }
        }

        string IStorageTableSource.Description
        {
            get { return Description; }
        }

        string IStorageTableSource.DatabaseName
        {
            get { return DatabaseName; }
        }

        /// <summary>
        /// This member belongs to IStorageTableSourceIde, not IStorageTableSource, so it is
        /// implemented under that interface's name.
        /// </summary>
        bool IStorageTableSourceIde.CsvFileInRoot
        {
            get { return CsvFileInRoot; }
        }

        #endregion
    }
}
