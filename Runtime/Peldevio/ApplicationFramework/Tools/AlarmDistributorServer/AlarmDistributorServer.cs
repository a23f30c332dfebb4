/*
 * Receives alarm events over a TCP receiver and passes each one through a route manager, counting
 * and logging every event it distributes. The constructor copies the type-named XML file into file
 * storage (outside development mode), registers a logger at runtime, installs an empty route
 * manager, creates the receiver and distributor factory, and subscribes to received events. When
 * initialization ends outside design mode, the receiver is started on PortNumber and the routes
 * are loaded from XML in common application data. Once the root configuration finishes loading,
 * the receiver is asked to check storage for unsent alarm events. Property changes from the
 * factory and the route manager are re-raised as this component's own notifications, and Save
 * writes the route manager back to the same XML file.
 */
using log4net;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Dialogs.AlarmDistributor;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Event;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using Core.Component.Api;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;

// Registered as a single, deletable designer item that is not loaded at startup, with email, SMS,
// print settings and TCP server property pages, and instantiated at runtime under the name
// AlarmDistributor.
[DesignerMetadata(typeof(Component), typeof(AlarmDistributorServer), AllowMultiple = false, Deletable = true, LoadOnStartup = false, Scriptable = false)]
[PeldevioDesigner("Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.AlarmDistributorRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerPresentation("Functions", "AlarmDistributorFunctionDisplayName", 
                          "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/AlarmDistributorServer_32x32.png",
                          "pack://application:,,,/ResourcesIde;component/Images/Designers/AlarmDistributorServerNew_32x32.png",
    "\ue73e")]
[PropertyPage("Peldevio.ApplicationFramework.Tools.Email.PropertyPages.EmailPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
Title = "EmailPropertyPageTitle", IsFirstPage = true)]
[PropertyPage("Peldevio.ApplicationFramework.Tools.SMS.PropertyPages.SMSPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "SMSPropertyPageTitle")]
[PropertyPage("Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.PropertyPages.PrintSettingsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "PrintSettingsPropertyPageTitle")]
[PropertyPage("Peldevio.ApplicationFramework.Tools.AlarmDistributorServer.PropertyPages.TCPServerPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "TCPServerPropertyPageTitle")]
[CustomTypeCodeDomSerializerOptions(true)]
[DesignerRuntimeInstantiation(true, true, "AlarmDistributor")]
public class AlarmDistributorServer : DesignerItemBase, ISupportInitialize, IAlarmDistributorServer
{
    // Used only to report a missing configuration file on load and failures on save.
    private static readonly ILog Log = LogManager.GetLogger(typeof(AlarmDistributorServer));
    // Lazy, so the root component service is first resolved when Load subscribes to configuration
    // loading.
    private readonly global::Core.Api.Utilities.ILazy<IRootComponentService> _rootComponentService;
    private readonly IDistributorFactory _distributorFactory;
    // The TCP alarm receiver; its AlarmEventReceived event feeds DistributeAlarmEvent, and it also
    // keeps the storage of alarm event state.
    private readonly AlarmReceiverTCPServer _webServer;
    private int _messageCount;
    // Replaced only through AddRoutesManagerToInstantiationManager, which unhooks and disposes the
    // previous instance.
    private RouteManager _routeManager = null;
    // Created on first use by LoggingService and then reused.
    private IAlarmDistributorServerLogger _logger = null;
    private IContainer components;
    // Raised by OnRouteManagerChanged with the previous and the new manager.
    protected event EventHandler<RouteManagerChangedEventArgs> m_RouteManagerChanged;

    // Resolves both services lazily from the service container.
    public AlarmDistributorServer() : this(ServiceContainerCF.GetServiceLazy<IRootComponentService>(), ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>())
    {
    }

    public AlarmDistributorServer(global::Core.Api.Utilities.ILazy<IFeatureSecurityService> featureSecurityService) : this(ServiceContainerCF.GetServiceLazy<IRootComponentService>(), featureSecurityService)
    {
    }

    // Default port until the designer-serialized value or a caller sets PortNumber.
    private int _portNumber = 13000;
    public AlarmDistributorServer(global::Core.Api.Utilities.ILazy<IRootComponentService> rootComponentService, global::Core.Api.Utilities.ILazy<IFeatureSecurityService> featureSecurityService) : base()
    {
        // The copied file is named after the runtime type, so a subclass copies its own file, for
        // example "MyServer.xml" rather than "AlarmDistributorServer.xml".
        if (!GlobalsBase.IsInDevelopmentMode)
        {
            GlobalsBase.CopyFileToFileStorageFolder(Path.Combine(PeldevioApplication.StartupPath, $"{GetType().Name}.xml"),
                ApplicationConstantsCF.AppDataPolicy);
        }

        _rootComponentService = rootComponentService;
        // BindLogger registers the logger only at runtime, and LoggingService caches it, so the
        // registered service and the logger used in DistributeAlarmEvent are the same instance.
        BindLogger();
        // An empty manager is installed so that RouteManager is never null before Load runs; Load
        // and DistributeAlarmEvent both dereference it.
        AddRoutesManagerToInstantiationManager(new RouteManager());
        _webServer = new AlarmReceiverTCPServer();

        // Reading Value here resolves the feature security service during construction; the
        // factory receives true when AlarmDistributorAdditionalFeature is not activated.
        _distributorFactory = new DistributorFactory(!featureSecurityService.Value.IsActivated<AlarmDistributorAdditionalFeature>());
        _distributorFactory.PropertyChanged += DistributorFactory_PropertyChanged;

        ((IAlarmEventReceiver)_webServer).AlarmEventReceived += OnAlarmEventReceived;

        // Going through the property raises a MessageCount change notification; the count is not
        // serialized, so it starts at zero after every construction.
        MessageCount = 0;
    }

    // Overridden only to make the name read-only in the designer.
    [PeldevioDisplayName("Property_Name")]
    [PeldevioReadOnly(true)]
    public override string Name
    {
        get => base.Name;
        set => base.Name = value;
    }

    private IAlarmDistributorServerLogger LoggingService
    {
        get
        {
            if (_logger == null)
            {
                _logger = new AlarmDistributorServerLogger();
            }

            return _logger;
        }
    }

    private void BindLogger()
    {
        // At design time nothing is registered, although LoggingService can still create the
        // logger later.
        if (GetIsRuntime())
        {
            ServiceContainerCF.Instance.AddService(typeof(IAlarmDistributorServerLogger), LoggingService);
        }
    }

    private void AddRoutesManagerToInstantiationManager(RouteManager routeManager)
    {
        // The old manager is unhooked before disposal so that it cannot raise changes into this
        // component afterwards.
        if(_routeManager != null)
        {
            ((INotifyPropertyChanged)_routeManager).PropertyChanged -= DistributorFactory_PropertyChanged;
            _routeManager.Dispose();
        }

        // Captured after disposal, so RouteManagerChanged handlers receive the already-disposed
        // instance as the old manager.
        IRouteManager oldRouteManager = _routeManager;

        _routeManager = routeManager;

        // A null new manager is accepted; it is simply not subscribed.
        if(_routeManager != null)
        {
            ((INotifyPropertyChanged)_routeManager).PropertyChanged += DistributorFactory_PropertyChanged;
        }

        // Raised on every swap, including the initial one made by the constructor.
        OnRouteManagerChanged(oldRouteManager, _routeManager);
    }

    protected IRouteManager RouteManager
    {
        get
        {
            return _routeManager;
        }
    }

    protected IDistributorFactory DistributorFactory
    {
        get
        {
            return _distributorFactory;
        }
    }

    // Hidden from the property grid but still serialized, so the configured port survives save and
    // reload.
    [PeldevioBrowsable(false)]
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public int PortNumber
    {
        get => _portNumber;
        // The value is pushed to the receiver immediately. A null property name signals to
        // listeners that all properties changed.
        set
        {
            _portNumber = value;
            _webServer.Port = _portNumber;
            FirePropertyChanged(null);
        }
    }

    // Explicit accessors over the backing field let the IAlarmDistributorServer event forward
    // here.
    protected event EventHandler<RouteManagerChangedEventArgs> RouteManagerChanged
    {
        add
        {
            m_RouteManagerChanged += value;
        }
        remove
        {
            m_RouteManagerChanged -= value;
        }
    }

    // Hidden and not serialized; counts events distributed since construction.
    [PeldevioBrowsable(false)]
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public int MessageCount
    {
        get => _messageCount; set
        {
            _messageCount = value;
            FirePropertyChanged("MessageCount");
        }
    }

    // Treated as not runtime when no IToolManager is registered.
    private bool GetIsRuntime()
    {
        var toolManager = ServiceContainerCF.GetServiceSafe<IToolManager>();
        if (toolManager == null)
        {
            return false;
        }

        return toolManager.Runtime;
    }

    // ChangeExtension on an extension-less name appends one, for example "AlarmDistributorServer"
    // becomes "AlarmDistributorServer.xml".
    private string RuntimeFilename
    {
        get
        {
            return Path.ChangeExtension(GetType().Name, ".xml");
        }
    }

    private void OnRouteManagerChanged(IRouteManager oldRouteManager, IRouteManager newRouteManager)
    {
        // Copying to a local keeps an unsubscribe between the null check and the call from causing
        // a null invocation.
        var handler = m_RouteManagerChanged;
        if (handler != null)
        {
            handler(this, new RouteManagerChangedEventArgs(oldRouteManager, newRouteManager));
        }
    }

    protected virtual void StartWebService(int portNumber)
    {
        // Starts only at runtime and only when the receiver is not already running; the port is
        // applied just before Start.
        if (!GetIsRuntime()) { return; }
        if (_webServer == null || _webServer.Running) { return; }
        _webServer.Port = portNumber;
        _webServer.Start();
    }

    protected virtual void StopWebService()
    {
        if (_webServer != null)
        {
            _webServer.Stop();
        }
    }

    // The same folder is used by EndInit for loading and by SaveConfigurationFiles for saving.
    private string RuntimeLoadPath
    {
        get
        {
            return GlobalsBase.Environment.Application.CommonApplicationData;
        }
    }

    // Reached through ISupportInitialize.EndInit, after serialized properties such as PortNumber
    // are applied. The receiver starts before the routes load, so events arriving in between go
    // through the empty initial manager.
    protected virtual void EndInit()
    {
        if (PeldevioDesignerProperties.IsInDesignMode)
        {
            return;
        }

        StartWebService(this.PortNumber);

        Load(RuntimeLoadPath, RuntimeFilename);
    }

    protected override void Load(string sourcePath, string fileName)
    {
        // The extension is forced to .xml whatever extension fileName has.
        string filePath = Path.Combine(sourcePath, Path.ChangeExtension(fileName, ".xml"));
        if (!File.Exists(filePath))
        {
            // A missing file leaves the current manager and its routes untouched.
            Log.ErrorFormat("Could not load XML configuration file {0}", filePath);
            return;
        }

        // The current manager's routes are cleared before deserializing, so they are already empty
        // if the load throws.
        this.RouteManager.Routes.Clear();

        AddRoutesManagerToInstantiationManager(XmlTypeSerializer.Instance.Load<RouteManager>(filePath));

        if (PeldevioDesignerProperties.IsInDesignMode)
        {
            return;
        }

        // Subscribes only outside design mode; the handler removes itself once loading ends.
        _rootComponentService.Value.ConfigurationLoading += ConfigurationLoading;
    }

    private void ConfigurationLoading(object sender, Core.Api.Event.EventArgs<ConfigurationLoadingState> e)
    {
        // Intermediate loading states are ignored; only EndConfigurationLoading triggers the
        // one-time storage check.
        if(e.Message != ConfigurationLoadingState.EndConfigurationLoading)
        {
            return;
        }

        _rootComponentService.Value.ConfigurationLoading -= ConfigurationLoading;
        _webServer.CheckStorageForUnsentAlarmEvents();
    }

    protected override void Save(string destinationPath, string fileName)
    {
        string filePath = Path.Combine(destinationPath, Path.ChangeExtension(fileName, ".xml"));
        
        try
        {
            // The cast always yields the field's value because _routeManager is typed
            // RouteManager. Any serializer exception is logged and swallowed, so callers get no
            // failure signal.
            XmlTypeSerializer.Instance.Save(filePath, this.RouteManager as RouteManager);
        }
        catch (Exception ex)
        {
            Log.Error("Error saving Services to XML.", ex);
        }
    }

    public void SaveConfigurationFiles()
    {
        // Writes to the file EndInit loads on the next start.
        Save(RuntimeLoadPath, RuntimeFilename);
    }

    protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
    {
        // The only build output is the single XML configuration file.
        var xmlFilePath = Path.Combine(sourcePath, Path.ChangeExtension(fileName, ".xml"));
        return new[] { xmlFilePath };
    }

    protected override void Delete(string path, string fileName)
    {
        // File.Delete does not throw when the file is absent.
        File.Delete(Path.Combine(path, Path.ChangeExtension(fileName, ".xml")));
    }

    protected virtual void DistributeAlarmInternally(ITransferAlarmEvent transferAlarmEvent)
    {
        // Alarm state is written to the receiver's storage before routing. The counting, logging
        // and routing after it are the same as for TCP-received events.
        _webServer.SaveAlarmEventStateToStorage(transferAlarmEvent);
        DistributeAlarmEvent(transferAlarmEvent);
    }

    private void DistributeAlarmEvent(ITransferAlarmEvent alarmEvent)
    {
        // The count is raised before routing, so it includes events whose routing throws.
        MessageCount++;
        LoggingService.Log(alarmEvent.ToShortString());
        RouteManager.RouteMessage(alarmEvent);
    }

    #region Actions

    [Action(Name = "OpenRoutesConfiguration",
           ActionName = "Open Routes Configuration",
           Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ModifyAlarmDistributor.png",
           GroupName = "AlarmDistributorServerActionGroup",
           KeyPanelIsSupported = KeyPanelSupport.Yes,
           HeadlessIsSupported = HeadlessSupport.RequiresCustomCode)]
    public void ShowModifyRoutes()
    {
        // Shown modally without a control box.
        var routesConfigurationDialog = new RoutesConfiguration();
        routesConfigurationDialog.ControlBox = false;
        routesConfigurationDialog.ShowDialog();
    }

    #endregion Actions

    #region Reacting to changes in sub objects

    // Catches the changes to the sub-object and Feeds them upwards
    void DistributorFactory_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Shared by the distributor factory and the route manager. The property name is re-raised
        // unchanged, and the object notification service, when present, is told the object changed
        // with false.
        this.FirePropertyChanged(e.PropertyName);

        var objectNotificationService = ServiceContainerCF.GetServiceSafe<IObjectNotificationService>();
        if (objectNotificationService != null)
        {
            objectNotificationService.NotifyObjectChanged(false);
        }
    }

    #endregion

    #region Alarm Event Distribution

    private void OnAlarmEventReceived(object sender, TransferAlarmEventArgs args)
    {
        // Events from the TCP receiver are routed directly, without the storage write done by
        // DistributeAlarmInternally.
        DistributeAlarmEvent(args.AlarmEvent);
    }

    #endregion Alarm Event Distribution

    #region ISupportInitialization Interface
    // No setup is deferred here; all work happens in EndInit.
    void ISupportInitialize.BeginInit()
    {
    }
    void ISupportInitialize.EndInit()
    {
        EndInit();
    }
    #endregion ISupportInitialization Interface

    #region IAlarmDistributorServer Interface

    // The explicit interface members forward to the protected and public members so that both
    // access paths behave the same.
    IRouteManager IAlarmDistributorServer.RouteManager
    {
        get
        {
            return RouteManager;
        }
    }
    event EventHandler<RouteManagerChangedEventArgs> IAlarmDistributorServer.RouteManagerChanged
    {
        add { RouteManagerChanged += value; }
        remove { RouteManagerChanged -= value; }
    }
    int IAlarmDistributorServer.MessageCount
    {
        get
        {
            return MessageCount;
        }
        set
        {
            MessageCount = value;
        }
    }
    int IAlarmDistributorServer.PortNumber
    {
        get
        {
            return PortNumber;
        }
        set
        {
            PortNumber = value;
        }
    }

    IDistributorFactory IAlarmDistributorServer.DistributorFactory
    {
        get
        {
            return DistributorFactory;
        }
    }

    void IAlarmDistributorServer.SaveConfigurationFiles()
    {
        SaveConfigurationFiles();
    }
    void IAlarmDistributorServer.DistributeAlarmInternally(ITransferAlarmEvent transferAlarmEvent)
    {
        DistributeAlarmInternally(transferAlarmEvent);
    }

    void IAlarmDistributorServer.ShowModifyRoutes()
    {
        ShowModifyRoutes();
    }

    void IAlarmDistributorServer.ShowAddRoutes()
    {
        ShowAddRoutes();
    }

    void IAlarmDistributorServer.ShowPrintSettings()
    {
        // Shown modally on the calling thread, without the marshalling done by ShowAddRoutes.
        var printSettingsDialog = new PrintSettings();
        printSettingsDialog.ControlBox = false;
        printSettingsDialog.ShowDialog();
    }

    public void ShowAddRoutes()
    {
        RoutesConfigurationAddEdit routesAddDialog;

        // When called off the UI thread, it re-invokes itself synchronously on that thread and
        // returns, so the dialog is always created on the UI thread.
        if (PeldevioApplication.InvokeRequired)
        {
            PeldevioApplication.InvokeSynchronized(
                () => ShowAddRoutes());
            return;
        }

        // The dialog edits the current route manager, so a later Load that replaces the manager
        // detaches it from this dialog's instance.
        routesAddDialog = new RoutesConfigurationAddEdit(this.RouteManager);
        routesAddDialog.ControlBox = false;
        routesAddDialog.ShowDialog();
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // components is disposed only when it was created and disposal is explicit.
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
    }
}
