namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;

    using Peldevio.ApplicationFramework.Interop.DataSource;

    /// <summary>
    /// Defines common methods for all data source containers.
    /// </summary>
    public interface IDataSourceContainer : IControllerBase, IProtectableItem, IPublic, IProjectGuid
    {
        /// <summary>
        /// Gets or sets the ID for this DataSource.
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// Gets or sets the Driver name for the DataSource.
        /// </summary>
        string Driver { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is active.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether data items from this datasource are available 
        /// for remote client access.
        /// </summary>
        bool IsPublic { get; set; }

        /// <summary>
        /// Gets a value indicating whether the controller is active.
        /// </summary>
        /// <value><c>true</c> if controller active; otherwise, <c>false</c>.</value>
        bool ControllerActive { get; }

        /// <summary>
        /// Gets the name of the controller.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Driver API through which all item cookie operations pass.
        /// </summary>
        IDataItemDataSource DataSource { get; }

        /// <summary>
        /// Gets or sets the type of the data source.  It is used so we can reset the items
        /// moving up and down the controller list to update their names. 
        /// </summary>
        DataSourceType DataSourceType { get; set; }

        /// <summary>
        /// The underlying driver object; it is used with ShowDriverSettings.
        /// </summary>
        object DriverObject { get; }

        /// <summary>
        /// ServerName and Node identify an OPC Classic server.
        /// </summary>
        string ServerName { get; set; }

        string Node { get; set; }

        /// <summary>
        /// Url, UserName and Password are used for OPC UA connections.
        /// </summary>
        string Url { get; set; }

        string UserName { get; set; }

        /// <summary>
        /// Held as plain text by this interface.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// True for the container of internal (unconnected) variables.
        /// </summary>
        bool IsInternalVariables { get; set; }

        /// <summary>
        /// Until this is true, calls into the driver cannot succeed.
        /// </summary>
        bool IsDriverLoaded { get; }

        /// <summary>
        /// Gets a value indicating whether the DataSource Controller is initializing.
        /// </summary>
        bool Initializing { get; }

        /// <summary>
        /// Connected means a link to the server exists; accessible means the controller behind it
        /// responds.
        /// </summary>
        bool IsControllerConnected { get; }

        bool IsControllerAccessible { get; }

        /// <summary>
        /// True if the driver supports array tags.
        /// </summary>
        bool IsArrayTagSupported { get; }

        /// <summary>
        /// Gets or sets the Namespace matching between network and OPC UA.
        /// </summary>
        IOpcUaNamespaceInfos OpcUaNamespaceInfos { get; set; }

        /// <summary>
        /// Gets or sets the separator of a NamespaceName(Uri) and BrowseName in the notation of OPC UA.
        /// </summary>
        char OpcUaNamespaceNameBrowseNameSeparator { get; set; }

        /// <summary>
        /// Gets or sets the default namespace name to use for OPC UA communication.
        /// </summary>
        string OpcUaDefaultNamespaceName { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of OPC UA subscriptions that will be created.
        /// </summary>
        int OpcUaMaxSubscriptions { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of items that an OPC UA subscription can manage.
        /// </summary>
        int OpcUaMaxSubscriptionItems { get; set; }

        /// <summary>
        /// Number of data items that were left unconnected and where dropped after DrawTimeOut was reached.
        /// </summary>
        int NotConnectedDataItemsDropped { get; set; }

        /// <summary>
        /// Raised while the data source is being initialised, alongside Initializing.
        /// </summary>
        event EventHandler InitializingDataSource;

        /// <summary>
        /// This function exists to allow the initialization of a controller after its parameters have been 
        /// changed.  This function is called after this controller has been added to the tree after setting
        /// the controller name.
        /// </summary>
        void Init();

        /// <summary>
        /// This function exists to allow a controller type change and moving items up and down in the hierarchy.
        /// This function is essentially used to update the item IDs, so that controllers all the way up the stack
        /// are aware of the changes.
        /// </summary>
        void ChangeDataItemsPrefix(DataSourceType oldDataSourceType);

        /// <summary>
        /// Returns true if the address is valid.
        /// </summary>
        bool ValidateAddress(string address);

        /// <summary>
        /// Also returns the corrected address.
        /// </summary>
        bool ValidateAddress(string address, out string validAddress);

        /// <summary>
        /// Used only by OPC UA; validationError explains a failure.
        /// </summary>
        bool ValidateAndCorrectUrl(string url, out string correctedUrl, out string validationError);

        /// <summary>
        /// Links an existing driver cookie to its data item.
        /// </summary>
        void AddDataItem(int cookie, IDataItem iDataItem);

        /// <summary>
        /// Removes the item mapped to the cookie.
        /// </summary>
        void RemoveDataItem(int cookie);

        /// <summary>
        /// Operations must be bracketed by BatchStart and a commit; BatchAsyncCommit returns
        /// without blocking the UI thread.
        /// </summary>
        void BatchStart();

        void BatchCommit();

        void BatchAsyncCommit(); 
        
        /// <summary>
        /// Sets an index register value for indexed addressing.
        /// </summary>
        void PutIndexValue(short index, short value);

        /// <summary>
        /// Forwards the activation state of the item to the driver.
        /// </summary>
        void SetActiveState(IDataItem dataItem, BEACTIVETYPE value);

        /// <summary>
        /// Sets the path to the project.
        /// </summary>
        /// <param name="path">The path to the project.</param>
        void PutProjectPathToDriver(string path);

        /// <summary>
        /// Sets the target system information for the controller driver.
        /// </summary>
        void PutTargetSystemInformationToDriver();

        /// <summary>
        /// Items the driver has not yet accepted, used for later retries.
        /// </summary>
        List<IDataItem> FindUnconnectedDataItems();

		/// <summary>
		/// Makes a final attempt to connect pending items.
		/// </summary>
		void UpdateDataItemsConnection(bool force);

        /// <summary>
        /// Gets the TargetInfoString.
        /// </summary>
        string TargetInfoString { get; set; }

        /// <summary>
        /// Address offsetToAdd steps after the previous item, used to create a series of items.
        /// </summary>
        string GetNextItemID(IDataItem previousDataItem, int offsetToAdd);

        /// <summary>
        /// SaveDriverSettings and LoadDriverSettings persist driver settings through the driver.
        /// </summary>
        void SaveDriverSettings();

        void LoadDriverSettings();

        /// <summary>
        /// Check to see if the driver supports the driver settings dialog.
        /// </summary>
        /// <param name="pDriver">driver</param>
        bool SupportsShowDriverSettings(object pDriver);

        /// <summary>
        /// Show the driver setting dialog and load the settings
        /// </summary>
        /// <param name="pDriver">driver</param>
        bool ShowDriverSettings(object pDriver, IntPtr parentWindowHandle);

        bool ShowDriverSettings(object pDriver, IntPtr parentWindowHandle, Func<bool> showControllerSettingsDialogFallback);

        /// <summary>
        /// How the driver waits for the controller.
        /// </summary>
        ControllerDriverWaitMode WaitMode { set; }

        /// <summary>
        /// The driver file (Gen2 drivers) or settings the driver is loaded with.
        /// </summary>
        string DriverInitializationString { get; set; }

        Constants.DriverFormat DriverFormat { get; set; }

        int OpcUaConnectionDelay { get; set; }

        bool OpcUaUsePollGroupValues { get; set; }

        double OpcUaSamplingInterval { get; set; }

        uint OpcUaQueueSize { get; set; }

        OpcUaCommon.OpcUaMessageSecurityMode OpcUaMessageSecurityMode { get; set; }

        OpcUaCommon.OpcUaSecurityPolicy? OpcUaSecurityPolicy { get; set; }

        IDataSourceContainerAdapter Adapter { get; }

        bool IsDataSourceTypeChanged { get; set; }

        /// <summary>
        /// Marks the container as modified so it is saved.
        /// </summary>
        void SetDirty();

        /// <summary>
        /// Gets or sets the external OPC timeout counter.
        /// </summary>
        uint ExternalOpcTimeoutCounter { get; set; }

        /// <summary>
        /// Forces an external OPC Server to be reconnected.
        /// </summary>
        void ForceReconnectExternalOpcServer(); 
    }
}
