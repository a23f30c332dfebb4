using System.Collections.Generic;
using Core.Api.Lifecycle;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// IDataSourceOpcClassic.cs - Manages communication with an OPC Classic Server.
    /// </summary>
    /// <remarks>
    ///
    /// This interface is implemented in two flavors.  A version that is self hosted (DataSourceOpcLocal), and a 
    /// <see cref="IDataSourceOpcClassicExternal">version</see> that is hosted on the "outside". 
    /// </remarks>
    public interface IDataSourceOpc : IStoppable
    {
        #region Build Methods
        /// <summary>
        /// Gets the OPC files matching the specified build target and within the source path.
        /// </summary>
        /// <param name="sourcePath">Path to look for files within.</param>
        /// <param name="fileName">Base portion of file name to look for.  This method appends wildcard characters on each end of the file name.</param>
        /// <param name="buildTarget">The build target to retrieve the OPC files for.</param>
        /// <returns>An array of the files found.</returns>
        string[] GetBuildFiles(string sourcePath, string fileName, Core.Api.Platform.TargetPlatform buildTarget);

        /// <summary>
        /// Gets the Simulation files for the specified build target.
        /// </summary>
        /// <param name="buildTarget">The build target.</param>
        /// <returns>The simulation files for the given platform.</returns>
        string[] GetSimulationFiles(Core.Api.Platform.TargetPlatform buildTarget);
        #endregion
        #region Properties
        
        /// <summary>
        /// Gets a value indicating whether this interface is used with an OPC Server hosted by the Runtime.  
        /// </summary>
        /// <remarks>
        /// This is useful for designer only activities such as automatically launching an OPC Server from the Workbench.
        /// </remarks>
        bool IsInternalOPCServer { get; }

        /// <summary>
        /// Returns true if the OPC server is connected.
        /// </summary>
        bool IsControllerConnected { get; }

        /// <summary>
        /// Returns true if we are accessible to the controller (communication with the controller is established).
        /// </summary>
        bool IsControllerAccessible { get; }

        /// <summary>
        /// Returns true if we are active.
        /// </summary>
        bool IsControllerActive { get; }

        /// <summary>
        /// Gets a value indicating whether this driver supports sparse arrays. Please
        /// see the protocol specific documentation to determine if this feature is 
        /// supported in this version.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this driver supports sparse arrays; otherwise, <c>false</c>.
        /// </value>
        bool IsArrayTagSupported { get; }

        #endregion

        #region Data Source Methods
        /// <summary>
        /// Adds a Data Item to the DataSource.
        /// </summary>
        /// <param name="cookie">Used to equate the returned DataItem with an object in the Data Sources.</param>
        /// <param name="iDataItem">The data item to add.</param>
        void AddDataItem(int cookie, IDataItem iDataItem);

        /// <summary>
        /// Removes a Data Item from the DataSource.
        /// </summary>
        /// <param name="cookie">Key to the Data Source.</param>
        void RemoveDataItem(int cookie);

        /// <summary>
        /// Removes all data items.
        /// </summary>
        void RemoveAllDataItems();

        /// <summary>
        /// Sets the active state.
        /// </summary>
        /// <param name="dataItem">The data item.</param>
        /// <param name="activeType">The value.</param>
        void SetActiveState(IDataItem dataItem, BEACTIVETYPE activeType);

        #endregion
        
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
        /// Adds the data item base.
        /// </summary>
        /// <param name="dataItemBase">The data item base.</param>
        void AddDataItem(IDataItemBase dataItemBase);

        /// <summary>
        /// Removes the data item base.
        /// </summary>
        /// <param name="dataItemBase">The data item base.</param>
        void RemoveDataItem(IDataItemBase dataItemBase);

        /// <summary>
        /// Starts batch operations to the OPC Server.
        /// </summary>
        void BatchStart();

        /// <summary>
        /// Commits batch operations to the OPC Server.
        /// </summary>
        void BatchCommit();

        /// <summary>
        /// Asynchronously calls the BatchCommit method and avoids blocking the UI thread.
        /// </summary>
        /// <remarks>Server errors are still fatal and will block the UI.</remarks>
        void BatchAsyncCommit(); 

        /// <summary>
        /// Initializes the OPC Server connection.
        /// </summary>
        void Init();

        /// <summary>
        /// Establishes a connection to the OPC Server.
        /// </summary>
        void Run();

        /// <summary>
        /// This function exists to allow us to find items that are unconnected.  When we are idle we will reattee
        /// to connect to the OPC Server.
        /// </summary>
        /// <remarks>Should return a read only list and a copy or something for thread safety reasons</remarks>
        List<IDataItem> FindUnconnectedDataItems();

        /// <summary>
        /// This function exists for us to do a final try at connecting with the data source to get the asynchronous
        /// results back.
        /// </summary>
        /// <remarks>The force parameter is no longer needed.</remarks>
        void UpdateDataItemsConnection(bool force);

        /// <summary>
        /// Validates the address of a DataItem supported by this connection.
        /// </summary>
        /// <param name="address">The address to validate.</param>
        /// <param name="validAddress">The valid address, after validation.</param>
        /// <returns>True if address is valid, otherwise false.</returns>
        bool ValidateAddress(string address, out string validAddress);

        /// <summary>
        /// Queries this connection for the next DataItem at 'offsetToAdd' away from the specified data item.
        /// </summary>
        /// <param name="previousDataItem">The previous data item which we will calculate the next one from.</param>
        /// <param name="offsetToAdd">The offset from the previous item.</param>
        /// <returns>The next DataItem.</returns>
        string GetNextItemID(IDataItem previousDataItem, int offsetToAdd);

        /// <summary>
        /// Sets IndexRegisterNumber.
        /// </summary>
        /// <param name="index">The index of the Element to set.</param>
        /// <param name="value">The index value.</param>
        void PutIndexValue(short index, short value);

        /// <summary>
        /// Raised when the set of unconnected items changes.
        /// </summary>
        event System.EventHandler<UnconnectedDataItemsChangedEventArgs> UnconnectedDataItemsChanged; 
    }
}
