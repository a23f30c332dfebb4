namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    using Peldevio.ApplicationFramework.Interfaces.Events;

    /// <summary>
    /// Defines the base members for a Controller Object.
    /// </summary>
    public interface IControllerBase : IComponent, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the Name of the Controller.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets a list of DataItemBase objects that belongs to this Controller.
        /// </summary>
        ReadOnlyCollection<IDataItemBase> DataItemBases { get; }

        /// <summary>
        /// Starts batch operations for activating/deactivating Data Items.
        /// </summary>
        void BatchActivationStart();

        /// <summary>
        /// Commits the transaction that activates/deactivates Data Items.
        /// </summary>
        /// <returns>Positive integer transaction ID on success, 0 if error.</returns>
        uint BatchActivationCommit();

        /// <summary>
        /// Aborts a previously-started batch activation/deactivation transaction.
        /// </summary>
        /// <param name="transactionID">Transaction ID previously returned by
        /// <see cref="BatchActivationCommit"/></param>
        void BatchActivationAbort(uint transactionID);

        /// <summary>
        /// Add an instance of a data item.
        /// </summary>
        /// <param name="dataItem">The data item interface to add.</param>
        void AddDataItem(IDataItemBase dataItem);

        /// <summary>
        /// Remove an instance of a data item.
        /// </summary>
        /// <param name="dataItem">The data item interface to remove.</param>
        void RemoveDataItem(IDataItemBase dataItem);

        /// <summary>
        /// Invokes the event ServerInfo.
        /// </summary>
        /// <param name="info">The ServerInfoType of this event.</param>
        /// <param name="errorId">The ID of this event.</param>
        /// <param name="message">The message to store in the event.</param>
        void FireServerInfo(ServerInfoType info, int errorId, string message);

        /// <summary>
        /// The ServerInfo event.
        /// </summary>
        event EventHandler<ServerInfoArgs> ServerInfo;

        /// <summary>
        /// Gets or sets the full path of connected import file to update data items on refresh import.
        /// Does not affect 'Import' feature.
        /// </summary>
        string ConnectedImportFilePath { get; set; }

        /// <summary>
        /// Gets or sets the rule of updating automatically to the import data items.
        /// </summary>
        /// <remarks>This string is formatted by a SetIOValidatingRulesParser.</remarks>
        string AutomaticImportRules { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to remove all data items which are missing in connected import file on refresh import.
        /// </summary>
        bool DeleteUnusedOnRefreshImport { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to show dialog to verify refresh import changes.
        /// </summary>
        bool UseVerificationDialogOnRefresh { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to merge data items which permit by RefreshImportComparator when refresh import.
        /// </summary>
        bool CompareAddressesOnRefreshImport { get; set; }
    }
}
