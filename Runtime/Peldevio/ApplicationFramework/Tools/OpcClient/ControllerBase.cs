using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.ObjectModel;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
  /// <summary>
  /// The base class for all communication drivers controllers.
  /// </summary>
  public abstract class ControllerBase : DesignerItemBase, IControllerBase, Core.Api.Lifecycle.IStartup
  {
    #region ========== Events ==========

    private EventHandler<ServerInfoArgs> serverInfo;

    // dummy event needed for control descriptors like TagSelector (i.e. for OPC)
    [EditorBrowsable(EditorBrowsableState.Always)]
    public virtual event EventHandler<ServerInfoArgs> ServerInfo
    {
      add { serverInfo += value; }
      remove { serverInfo -= value; }
    }

    /// <summary>
    /// Method to fire the server info event. This method is used to notify the GUI
    /// to handle exceptions raise while writing tag.
    /// </summary>
    /// <param name="info">
    /// The information on the type of exception
    /// </param>
    /// <param name="message">
    /// The message to be displayed on the GUI
    /// </param>
    protected void FireServerInfo(ServerInfoType info, string message)
    {
      this.FireServerInfo(info, 0, message);
    }

    protected void FireServerInfo(ServerInfoType info, int errorId, string message)
    {
      this.FireServerInfo(this, info, errorId, message);
    }

    protected void FireServerInfo(object sender, ServerInfoType info, int errorId, string message)
    {
      if (serverInfo != null)
        serverInfo(sender, new ServerInfoArgs(info, errorId, message));
    }

    #endregion

    #region ========== Initialization ==========

    /// <summary>
    /// Method called initially after all controls have been added.
    /// </summary>
    protected virtual void Init()
    {
    }

    /// <summary>
    /// Method called after the system is up and the project is
    /// active.
    /// </summary>
    protected virtual void Run()
    {
    }

    #endregion

    #region ========== Controller handling ==========

    /// <summary>
    /// When making batch changes you need to call this method before making any change.
    /// When all changes has been done BatchActivationCommit() shall be called.
    /// </summary>
    protected abstract void BatchActivationStart();

    /// <summary>
    /// Ends a batch activation. If you don't call this after BatchActivationStart() was called
    /// ERRORS WILL occur in other parts of UAS.
    /// </summary>
    /// <returns>
    /// Returns the transaction id for the activated connections. This transaction id must be used
    /// if modifications of the connection is needed. (i.e.for clean up).
    /// </returns>
    protected abstract uint BatchActivationCommit();

    /// <summary>
    /// Abort the batch activation and clears out the transaction.
    /// Can be used for example if an unexpected error occured so all the changes does not get
    /// activate.
    /// </summary>
    /// <param name="transactionID">
    /// Transaction to clean up (abort).
    /// </param>
    protected abstract void BatchActivationAbort(uint transactionID);

    /// <summary>
    /// Called when a IDataItemBase objects is added to this driver.
    /// </summary>
    /// <param name="dataItem">
    /// The data item to add
    /// </param>
    protected abstract void AddDataItem(IDataItemBase dataItem);

    /// <summary>
    /// Called when a IDataItemBase objects is removed from this driver.
    /// </summary>
    /// <param name="dataItem">
    /// The data item to remove
    /// </param>
    protected abstract void RemoveDataItem(IDataItemBase dataItem);

    protected override bool IsSubItemValid(IComponent component)
    {
      return true;
    }

    #endregion

    #region ========== IImportOptions ==========

    private string connectedImportFilePath;
    private string automaticImportRules;
    private bool useVerificationDialogOnRefresh;
    private bool deleteUnusedOnRefreshImport;
    private bool compareAddressesOnRefreshImport;

    [PeldevioBrowsable(false)]
    public string AutomaticImportRules
    {
      get { return this.automaticImportRules; }
      set
      {
        if (automaticImportRules == value)
          return;
        automaticImportRules = value;
        this.FirePropertyChanged("AutomaticImportRules");
      }
    }

    [PeldevioBrowsable(false)]
    public string ConnectedImportFilePath
    {
      get { return this.connectedImportFilePath; }
      set
      {
        if (connectedImportFilePath == value)
          return;
        connectedImportFilePath = value;
        this.FirePropertyChanged("ConnectedImportFilePath");
      }
    }

    [PeldevioBrowsable(false)]
    [PeldevioDefaultValue(true)]
    public bool DeleteUnusedOnRefreshImport
    {
      get { return this.deleteUnusedOnRefreshImport; }
      set
      {
        if (deleteUnusedOnRefreshImport == value)
          return;
        deleteUnusedOnRefreshImport = value;
        this.FirePropertyChanged("DeleteUnusedOnRefreshImport");
      }
    }

    [PeldevioBrowsable(false)]
    [PeldevioDefaultValue(true)]
    public bool UseVerificationDialogOnRefresh
    {
      get { return this.useVerificationDialogOnRefresh; }
      set
      {
        if (useVerificationDialogOnRefresh == value)
          return;
        useVerificationDialogOnRefresh = value;
        this.FirePropertyChanged("UseVerificationDialogOnRefresh");
      }
    }

    [PeldevioBrowsable(false)]
    [PeldevioDefaultValue(false)]
    public bool CompareAddressesOnRefreshImport
    {
      get { return this.compareAddressesOnRefreshImport; }
      set
      {
        if (compareAddressesOnRefreshImport == value)
          return;
        compareAddressesOnRefreshImport = value;
        this.FirePropertyChanged("CompareAddressesOnRefreshImport");
      }
    }

    #endregion

    #region ========== IControllerBase interface ==========

    ReadOnlyCollection<IDataItemBase> IControllerBase.DataItemBases
    {
      get { throw new NotSupportedException(); }
    }

    string IControllerBase.Name
    {
      [DebuggerStepThrough]
      get { return this.Name; }
      [DebuggerStepThrough]
      set { this.Name = value; }
    }

    [DebuggerStepThrough]
    void IControllerBase.BatchActivationStart()
    {
      this.BatchActivationStart();
    }

    [DebuggerStepThrough]
    uint IControllerBase.BatchActivationCommit()
    {
      return this.BatchActivationCommit();
    }

    [DebuggerStepThrough]
    void IControllerBase.BatchActivationAbort(uint transactionID)
    {
      this.BatchActivationAbort(transactionID);
    }

    [DebuggerStepThrough]
    void IControllerBase.AddDataItem(IDataItemBase dataItem)
    {
      this.AddDataItem(dataItem);
    }

    [DebuggerStepThrough]
    void IControllerBase.RemoveDataItem(IDataItemBase dataItem)
    {
      this.RemoveDataItem(dataItem);
    }

    event EventHandler<ServerInfoArgs> IControllerBase.ServerInfo
    {
      [DebuggerStepThrough]
      add { this.ServerInfo += value; }
      [DebuggerStepThrough]
      remove { this.ServerInfo -= value; }
    }

    [DebuggerStepThrough]
    void IControllerBase.FireServerInfo(ServerInfoType info, int errorId, string message)
    {
      this.FireServerInfo(info, errorId, message);
    }

    string IControllerBase.ConnectedImportFilePath
    {
      [DebuggerStepThrough]
      get { return this.ConnectedImportFilePath; }
      [DebuggerStepThrough]
      set { this.ConnectedImportFilePath = value; }
    }

    string IControllerBase.AutomaticImportRules
    {
      [DebuggerStepThrough]
      get { return this.AutomaticImportRules; }
      [DebuggerStepThrough]
      set { this.AutomaticImportRules = value; }
    }

    bool IControllerBase.DeleteUnusedOnRefreshImport
    {
      [DebuggerStepThrough]
      get { return this.DeleteUnusedOnRefreshImport; }
      [DebuggerStepThrough]
      set { this.DeleteUnusedOnRefreshImport = value; }
    }

    bool IControllerBase.UseVerificationDialogOnRefresh
    {
      [DebuggerStepThrough]
      get { return this.UseVerificationDialogOnRefresh; }
      [DebuggerStepThrough]
      set { this.UseVerificationDialogOnRefresh = value; }
    }

    bool IControllerBase.CompareAddressesOnRefreshImport
    {
      [DebuggerStepThrough]
      get { return this.CompareAddressesOnRefreshImport; }
      [DebuggerStepThrough]
      set { this.CompareAddressesOnRefreshImport = value; }
    }

    [DebuggerStepThrough]
    void Core.Api.Lifecycle.IStartup.Init()
    {
      this.Init();
    }

    [DebuggerStepThrough]
    void Core.Api.Lifecycle.IStartup.Run()
    {
      this.Run();
    }

    #endregion
  }
}
