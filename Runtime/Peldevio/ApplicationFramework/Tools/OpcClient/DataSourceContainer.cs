/*
 * Hosts an OPC client controller that owns a collection of data items and hands most work to one
 * data source object picked by DataSourceType: a classic internal OPC adapter, a classic external
 * one, or an OPC UA adapter. Until Init builds that adapter, the data source slot and the classic
 * and UA views all point at one null data source cast to each interface, so property setters and
 * calls made earlier land on it. Init prepares the driver settings file, fills OPC UA namespace
 * defaults, builds the adapter, raises InitializingDataSource and initializes it. Run then marks
 * the project as read, after which IsActive changes on a classic source connect or disconnect the
 * items. Driver calls go to the data source when it also implements the driver interface,
 * otherwise to a null driver, and most members appear twice: once with change notification and
 * once as an explicit IDataSourceContainer member that forwards to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Core.Api.Lifecycle;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.OpcUaCommon;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcUaClient;
using PropertyChangingEventArgs = Peldevio.ApplicationFramework.Interfaces.Events.PropertyChangingEventArgs;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// Designer-visible controller component holding OPC data items; the attributes register its
    /// root designer, script adapter and the two OPC UA client property pages, and mark it as not
    /// renamable and not loaded on startup.
    /// </summary>
    [DesignerMetadata(typeof(Component), typeof(DataSourceContainer), AllowMultiple = true, Deletable = true, LoadOnStartup = false, AlwaysHidden = true, Scriptable = true)]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.OpcClient.DataSourceContainerRootDesigner,  ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [DesignerPresentation("Controllers", "DataSourceContainerFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/Control_32x32.png", "pack://application:,,,/ResourcesIde;component/Images/Designers/ControlNew_32x32.png", null, null, null, null, null)]
    [DesignerRuntimeInstantiation(instantiate: true, generateAccessor: true, "Controller")]
    [NotRenamable]
    [ScriptAdapter(typeof(Peldevio.ApplicationFramework.Tools.Script.DataSourceContainerAdapter))]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.OpcUaClient.Views.OpcUaClientSettingsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "OpcUaClientSettingsPropertyPageTitle", IsFirstPage = true)]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.OpcUaClient.Views.OpcUaClientCommunicationSettingsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "OpcUaClientCommunicationSettingsPropertyPageTitle")]
    public class DataSourceContainer : ControllerBase, IDataSourceContainer, ISupportInitialize, IPeldevioNotifyPropertyChanging, IStoppable, IDesignerProjectItemRepair, IDisposable
    {
        /// <summary>
        /// Explicit interface event that stores handlers on the private InitializingDataSource
        /// event, so callers through IDataSourceContainer and OnInitializingDataSource share one
        /// handler list.
        /// </summary>
        event EventHandler IDataSourceContainer.InitializingDataSource
        {
            add
            {
                InitializingDataSource += value;
            }
            remove
            {
                InitializingDataSource -= value;
            }
        }

        /// <summary>
        /// Raised by CreateDataSource after the adapter for the current DataSourceType has been put
        /// in place but before its Init, so handlers see the new adapter still uninitialized.
        /// </summary>
        private event EventHandler InitializingDataSource;

        /// <summary>
        /// Reports a pseudo-property change so listeners treat the container as modified without
        /// any real value having changed.
        /// </summary>
        public void SetDirty()
        {
            this.FirePropertyChanged("DataSourceContainerSetDirty");
        }

        /// <summary>
        /// Public parameterless constructor used by the designer and runtime; it asks the service
        /// container for a lazy OPC client service, so the service is only resolved when
        /// UpdateActiveState first touches Value.
        /// </summary>
        public DataSourceContainer()
            : this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceCF>())
        {
        }
        /// <summary>
        /// Upper bound of the loop in PrepareOpcUaNamespaceInfos: indices 0 to 19 are checked for a
        /// namespace entry.
        /// </summary>
        const int maxOpcUaNamespaceInfoCount = 20;
        /// <summary>
        /// Fallback returned by the driver property when the current data source does not implement
        /// IDataSourceDriver, so driver calls never run against null.
        /// </summary>
        IDataSourceDriver dataSourceDriverNullObject = new NullDataSourceDriver();
        /// <summary>
        /// Single null data source created in the constructor; it also stands in for the classic,
        /// classic external and UA views whenever no real adapter of that kind is active.
        /// </summary>
        IDataSourceOpc dataSourceNullObject;
		/// <summary>
		/// Resolver built around this container, used when switching to or from OPC UA to add or
		/// strip the namespace part of item IDs.
		/// </summary>
		OpcUaNodeNameResolver nodeNameResolver;
		ILazy<IOpcClientServiceCF> serviceLazy;
		string driverName;
		DataItems dataItems;
		DataSourceType dataSourceType;
		string _id, targetInfo, driverInitializationString;
		IOpcUaNamespaceInfos _opcUaNamespaceInfos;
		/// <summary>
		/// Separator between namespace name and browse name in OPC UA item IDs; default char means
		/// not yet chosen, which PrepareOpcUaNamespaceInfos replaces with ':'.
		/// </summary>
		char namespaceNameBrowseNameSeparator;
		string defaultNamespaceName;
		/// <summary>
		/// Starts true in the constructor; Init and Run skip their work at runtime while it is
		/// false.
		/// </summary>
		bool isActive;
		bool isIntVars;
		/// <summary>
		/// True between BeginInit and EndInit, and exposed as Initializing.
		/// </summary>
		bool initialized;
		bool disposed;
		EventHandler<PropertyChangingEventArgs> propertyChanging;
		/// <summary>
		/// Count reported through IDataSourceContainer; any value above zero makes IsRepairedOnLoad
		/// return true.
		/// </summary>
		int notConnectedDataItemsDropped;
		IAdapterService _scriptAdapterService;
		/// <summary>
		/// Set by the first Run; until then UpdateActiveState does nothing, so IsActive toggles
		/// during project load do not connect or disconnect items.
		/// </summary>
		bool projectRead;
		bool usePollGroupValues;
		DriverFormat driverFormat;
		IDataSourceOpc dataSourceOpc;
		IDataSourceOpcClassic dataSourceOpcClassic;
		/// <summary>
		/// Backing field of isDataSourceInitialized; once true, Init at runtime returns early and
		/// UpdateActiveState only re-initializes the existing adapter.
		/// </summary>
		bool dataSourceInitialized;
		IDataSourceOpcUa opcUaServer;
		/// <summary>
		/// Backing field of isDataSourceTypeChanged, written only through
		/// IDataSourceContainer.IsDataSourceTypeChanged; when set, CreateDataSource disposes the
		/// old adapter first.
		/// </summary>
		bool dataSourceTypeChanged;

		/// <summary>
		/// Order matters: the null object must be in dataSource before InitializeName, because
		/// setting Name goes through the overridden setter and base logic that may read container
		/// state.
		/// </summary>
		private DataSourceContainer(ILazy<IOpcClientServiceCF> service)
		{
			// The classic and UA fields take this same object through interface casts, so
			// Servername, Url and the other forwarding properties have a target from the start.
			dataSourceNullObject = new NullDataSource();
			dataSource = dataSourceNullObject;
			dataSourceOpcClassic = dataSourceNullObject as IDataSourceOpcClassic;
			opcUaServer = dataSourceNullObject as IDataSourceOpcUa;
			nodeNameResolver = new OpcUaNodeNameResolver(this);
			// Defaults for new containers: poll group values used and container active; serialized
			// values loaded later overwrite them.
			usePollGroupValues = true;
			isActive = true;

            // Set friendly name
            InitializeName();
            InitializeImportSettings();

            // Stored last; nothing in the constructor needs the service, and it stays unresolved
            // until UpdateActiveState uses Value.
            serviceLazy = service;
        }

        /// <summary>
        /// Each read asks the adapter service for a script adapter over this container; the service
        /// itself is created once by ComponentAdapterService.
        /// </summary>
        public virtual IDataSourceContainerAdapter Adapter
        {
            get
            {
                return ComponentAdapterService.CreateAdapter<Peldevio.ApplicationFramework.Tools.Script.DataSourceContainerAdapter>(this);
            }
        }

        public string DriverInitializationString
        {
            get => driverInitializationString;
            set => driverInitializationString = value;
        }

        public DriverFormat DriverFormat { get => driverFormat; set => driverFormat = value; }



        /// <summary>
        /// Created on first use and reused for the life of the container.
        /// </summary>
        IAdapterService ComponentAdapterService
        {
            get
            {
                if (_scriptAdapterService == null)
                {
                    _scriptAdapterService = new ComponentAdapterService();
                }
                return _scriptAdapterService;
            }
        }


        /// <summary>
        /// Forwards to whichever adapter is current; before Init that is the null data source.
        /// </summary>
        protected virtual void SetActiveState(IDataItem dataItem, BEACTIVETYPE activeType)
        {
            dataSource.SetActiveState(dataItem, activeType);
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IOpcUaNamespaceInfos OpcUaNamespaceInfos
        {
            get
            {
                if (_opcUaNamespaceInfos == null)
                {
                    _opcUaNamespaceInfos = new OpcUaNamespaceInfos();
                }
                return _opcUaNamespaceInfos;
            }
            set
            {
                if (_opcUaNamespaceInfos == value)
                {
                    return;
                }
                _opcUaNamespaceInfos = value;
                FirePropertyChanged("OpcUaNamespaceInfos");
            }
        }

        /// <summary>
        /// Fills OPC UA defaults and does nothing for the classic source types. Example with an
        /// empty collection and MaxSubscriptions 0: subscriptions become 5 with 500 items each,
        /// entries 0, 1 and 2 get URIs, then for each index 0 to 19 an entry with only that index
        /// is added unless the collection already reports an equal one, and the whole list is
        /// sorted.
        /// </summary>
        void PrepareOpcUaNamespaceInfos()
        {
            if (DataSourceType != DataSourceType.OPCUADataSource)
            {
                return;
            }

            // Zero is taken as never configured; both limits are then set through their
            // properties, which write to the UA adapter and fire change notifications.
            if (OpcUaMaxSubscriptions == 0)
            {
                // set some defaults
                OpcUaMaxSubscriptions = 5;
                OpcUaMaxSubscriptionItems = 500;
            }

            // Index 1 gets a URI built from the machine name and the brand service's company and
            // product family names; the counter is post-incremented so the three entries get 0, 1
            // and 2.
            if (OpcUaNamespaceInfos.Count == 0)
            {
                IBrandService brandService = ServiceContainerCF.GetService<IBrandService>();
                string localNamespaceUri = $"urn:{TextsCF.MyComputerName}/{brandService.CompanyName}/{brandService.ProductFamilyName}";

                // set some defaults
                int defaultNamespaceIndex = 0;
                OpcUaNamespaceInfos.Add(new OpcUaNamespaceInfo(defaultNamespaceIndex++)
                {
                    Uri = "http://opcfoundation.org/UA/",
                });

                OpcUaNamespaceInfos.Add(new OpcUaNamespaceInfo(defaultNamespaceIndex++)
                {
                    Uri = localNamespaceUri,
                });

                OpcUaNamespaceInfos.Add(new OpcUaNamespaceInfo(defaultNamespaceIndex)
                {
                    Uri = "http://www.telsarel.com/UAServer/",
                });
            }

            // if no name is in use, generate default names
            for (int i = 0; i < maxOpcUaNamespaceInfoCount; ++i)
            {
                OpcUaNamespaceInfo defaultNamespaceInfo = new OpcUaNamespaceInfo(i);
                if (!OpcUaNamespaceInfos.Contains(defaultNamespaceInfo))
                {
                    OpcUaNamespaceInfos.Add(defaultNamespaceInfo);
                }
            }

            // Sort runs after all additions so entries added by the loop end up in order with the
            // defaults.
            OpcUaNamespaceInfos.Sort();

            // Set through the property; because the old value is default char,
            // UpdateNamespaceNameBrowseNameSeparatorOfItemId returns at once and no item IDs are
            // rewritten here.
            if (OpcUaNamespaceNameBrowseNameSeparator == default)
            {
                OpcUaNamespaceNameBrowseNameSeparator = ':';
            }
            if (string.IsNullOrEmpty(OpcUaDefaultNamespaceName))
            {
                OpcUaDefaultNamespaceName = "http://opcfoundation.org/UA/";
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public char OpcUaNamespaceNameBrowseNameSeparator
        {
            get => namespaceNameBrowseNameSeparator;
            // The item IDs are rewritten with the old separator before the field changes, because
            // the rewrite needs to find the old character.
            set
            {
                if (namespaceNameBrowseNameSeparator == value)
                {
                    return;
                }

                UpdateNamespaceNameBrowseNameSeparatorOfItemId(namespaceNameBrowseNameSeparator, value);

                namespaceNameBrowseNameSeparator = value;
                FirePropertyChanged("OpcUaNamespaceNameBrowseNameSeparator");
            }
        }

        /// <summary>
        /// Replaces only the first occurrence of the old separator in each item ID. Example: old
        /// ':' and new '|' turn "ns:Tank1" into "ns|Tank1", and "a:b:c" into "a|b:c". Nothing
        /// happens for non-UA sources or when no separator was set before.
        /// </summary>
        void UpdateNamespaceNameBrowseNameSeparatorOfItemId(char oldSeparator, char newSeparator)
        {
            if (DataSourceType != DataSourceType.OPCUADataSource || oldSeparator == default(char))
            {
                return;
            }

            foreach (IDataItem dataItem in dataItems)
            {
                int separatorIndex = dataItem.ItemID.IndexOf(oldSeparator);
                // do NOT modify itemId if it contains something weird
                if (separatorIndex <= 0)
                {
                    continue;
                }
                StringBuilder sb = new StringBuilder(dataItem.ItemID);
                sb[separatorIndex] = newSeparator;
                dataItem.ItemID = sb.ToString();
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public string OpcUaDefaultNamespaceName
        {
            get => defaultNamespaceName;
            set
            {
                if (defaultNamespaceName == value)
                {
                    return;
                }
                defaultNamespaceName = value;
                FirePropertyChanged("OpcUaDefaultNamespaceName");
            }
        }


        public override string Name
        {
            get
            {
                return base.Name;
            }
            // Fires PropertyChanging before the base setter; if the base setter throws, a second
            // PropertyChanging with old and new swapped tells listeners the change was rolled
            // back, and a new exception carrying the same message is thrown.
            set
            {
                if (base.Name == value)
                {
                    return;
                }

                FirePropertyChanging("Name", base.Name, value);
                try
                {
                    base.Name = value;
                }
                catch (Exception exception)
                {
                    this.FirePropertyChanging(nameof(Name), value, base.Name);
                    throw new Exception(exception.Message);
                }
            }
        }

        [PeldevioDisplayName("Property_ID")]
        public virtual string ID
        {
            get => _id;
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                FirePropertyChanged("DataSourceContainerID");
            }
        }

        [PeldevioDisplayName("Property_IsActive")]
        public virtual bool IsActive
        {
            get => isActive;
            // Outside design mode and only for the classic internal source, a change is applied at
            // once through UpdateActiveState; other types just store the flag for Init and Run.
            set
            {
                if (isActive == value)
                {
                    return;
                }
                isActive = value;
                if (!PeldevioDesignerProperties.IsInDesignMode && DataSourceType == DataSourceType.OPCClassicDataSource)
                {
                    UpdateActiveState();
                }
                FirePropertyChanged("DataSourceContainerIsActive");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        [PeldevioDescription("If using internal OPC server, select preferred driver")]
        public string Driver
        {
            get { return driverName; }
            set
            {
                if (driverName == value)
                {
                    return;
                }
                driverName = value;
                FirePropertyChanged("DataSourceContainerDriver");
            }
        }

        /// <summary>
        /// Null when the current data source does not implement IDataItemDataSource.
        /// </summary>
        public string DriverVersion => ControllerSource?.Configuration;

        [PeldevioBrowsable(false)]
        [DefaultValue("Weldera.InprocessPeldevio.2")]
        [PeldevioDescription("Enter progid for the OPC server of your choice")]
        [PeldevioEditor("Peldevio.ApplicationFramework.Tools.OpcClient.OPCClientServerBrowserEditor, ToolsIde", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string Servername
        {
            // Reads and writes go to the classic view, which is the null object until a classic
            // adapter is built; a value set before Init is held there and the adapter constructor
            // receives that object.
            get { return DataSourceOpcClassic.Servername; }
            set
            {
                if (DataSourceOpcClassic.Servername == value)
                {
                    return;
                }
                DataSourceOpcClassic.Servername = value;
                FirePropertyChanged("DataSourceContainerServername");
            }
        }


        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        [PeldevioDescription("Enter path to OPC server if not locale, e.g server, \\\\server, www.server.se")]
        public string Node
        {
            get { return DataSourceOpcClassic.Node; }
            set
            {
                if (DataSourceOpcClassic.Node == value)
                {
                    return;
                }
                DataSourceOpcClassic.Node = value;
                FirePropertyChanged("DataSourceContainerNode");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        [PeldevioDescription("Enter URL to OPC UA server, e.g opc.tcp://localhost:48400/UA/MyServer")]
        public string Url
        {
            // Reads and writes go to the UA view, which is the null object until
            // CreateOpcUaAdapter runs.
            get { return opcUaServer.Url; }
            set
            {
                if (opcUaServer.Url == value)
                {
                    return;
                }
                opcUaServer.Url = value;
                FirePropertyChanged("DataSourceContainerUrl");
            }
        }

        [XmlElement("UserName")]
        public string UserName { get => opcUaServer.EncryptedUserName; set => opcUaServer.EncryptedUserName = value; }
        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        [XmlIgnore]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string EncryptedUserName
        {
            get { return opcUaServer.UserName; }
            set
            {
                if (opcUaServer.UserName == value)
                {
                    return;
                }
                opcUaServer.UserName = value;
                FirePropertyChanged("DataSourceContainerEncryptedUserName");
            }
        }

        [XmlElement("Password")]
        public string Password { get => opcUaServer.EncryptedPassword; set => opcUaServer.EncryptedPassword = value; }
        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        [XmlIgnore]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public string EncryptedPassword
        {
            get { return opcUaServer.Password; }
            set
            {
                if (opcUaServer.Password == value)
                {
                    return;
                }
                opcUaServer.Password = value;
                FirePropertyChanged("DataSourceContainerEncryptedPassword");
            }
        }


        /// <summary>
        /// Like the other OPC UA settings below, the value lives in the UA view, and the setter
        /// compares with that object's value before writing and firing a change.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public int OpcUaMaxSubscriptions
        {
            get { return opcUaServer.MaxSubscriptions; }
            set
            {
                if (opcUaServer.MaxSubscriptions == value)
                {
                    return;
                }
                opcUaServer.MaxSubscriptions = value;
                FirePropertyChanged("DataSourceContainerOpcUaMaxSubscriptions");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public int OpcUaMaxSubscriptionItems
        {
            get { return opcUaServer.MaxSubscriptionItems; }
            set
            {
                if (opcUaServer.MaxSubscriptionItems == value)
                {
                    return;
                }
                opcUaServer.MaxSubscriptionItems = value;
                FirePropertyChanged("DataSourceContainerOpcUaMaxSubscriptionItems");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public int OpcUaConnectionDelay
        {
            get { return opcUaServer.ConnectionDelay; }
            set
            {
                if (opcUaServer.ConnectionDelay == value)
                {
                    return;
                }
                opcUaServer.ConnectionDelay = value;
                FirePropertyChanged("DataSourceContainerOpcUaConnectionDelay");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public bool OpcUaUsePollGroupValues
        {
            // Kept in this container, not in the UA view, and starts true from the constructor.
            get => usePollGroupValues;
            set
            {
                if (usePollGroupValues == value)
                {
                    return;
                }
                usePollGroupValues = value;
                FirePropertyChanged("DataSourceContainerOpcUaUsePollGroupValues");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public double OpcUaSamplingInterval
        {
            get { return opcUaServer.SamplingInterval; }
            set
            {
                if (opcUaServer.SamplingInterval == value)
                {
                    return;
                }
                opcUaServer.SamplingInterval = value;
                FirePropertyChanged("DataSourceContainerOpcUaSamplingInterval");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public uint OpcUaQueueSize
        {
            get { return opcUaServer.QueueSize; }
            set
            {
                if (opcUaServer.QueueSize == value)
                {
                    return;
                }
                opcUaServer.QueueSize = value;
                FirePropertyChanged("DataSourceContainerOpcUaQueueSize");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public OpcUaMessageSecurityMode OpcUaMessageSecurityMode
        {
            get { return opcUaServer.MessageSecurityMode; }
            set
            {
                if (opcUaServer.MessageSecurityMode == value)
                {
                    return;
                }
                opcUaServer.MessageSecurityMode = value;
                FirePropertyChanged("DataSourceContainerOpcUaMessageSecurityMode");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public OpcUaSecurityPolicy? OpcUaSecurityPolicy
        {
            get { return opcUaServer.SecurityPolicy; }
            set
            {
                // Nullable comparison: a null policy equals only null, so assigning null when the
                // adapter already reports null fires nothing.
                if (value == opcUaServer.SecurityPolicy)
                {
                    return;
                }
                opcUaServer.SecurityPolicy = value;
                FirePropertyChanged("DataSourceContainerOpcUaSecurityPolicy");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioCategory("OPC settings")]
        public DataSourceType DataSourceType
        {
            get => dataSourceType;
            // Only stores the type; nothing is rebuilt here, the new adapter is created by the
            // next CreateDataSource and item prefixes change only through ChangeDataItemsPrefix.
            set
            {
                if (dataSourceType == value)
                {
                    return;
                }
                dataSourceType = value;
                FirePropertyChanged("DataSourceContainerDataSourceType");
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public DataItems DataItems
        {
            // Created on first read with this container as owner, and every list change is turned
            // into a DataSourceContainerDataItems change notification.
            get
            {
                if (dataItems == null)
                {
                    dataItems = new DataItems(this);
                    dataItems.ListChanged += new ListChangedEventHandler(OnDataItemsListChanged);
                }
                return dataItems;
            }
        }

        [PeldevioBrowsable(false)]
        public virtual bool IsInternalVariables
        {
            get { return isIntVars; }
            set { isIntVars = value; }
        }

        [PeldevioBrowsable(false)]
        public string TargetInfoString
        {
            get { return targetInfo; }
            set
            {
                if (targetInfo == value)
                {
                    return;
                }
                targetInfo = value;
                FirePropertyChanged("DataSourceContainerTargetInfoString");
            }
        }

        /// <summary>
        /// BatchStart, BatchCommit and BatchAsyncCommit only forward to the current adapter.
        /// </summary>
        protected virtual void BatchStart()
        {
            dataSource.BatchStart();
        }
        /// <summary>
        /// Commit the data source transaction.
        /// </summary>
        protected virtual void BatchCommit()
        {
            dataSource.BatchCommit();
        }

		/// <summary>
		/// Commit the data source transaction.
		/// </summary>
		protected virtual void BatchAsyncCommit()
		{
			dataSource.BatchAsyncCommit();
		}

		/// <summary>
		/// Goes to the driver view, so with a data source that is not a driver the null driver
		/// receives the call.
		/// </summary>
		protected virtual void PutTargetSystemInformationToDriver()
		{
			driver.PutTargetSystemInformationToDriver();
		}

	    /// <summary>
	    /// Runs on every call in design mode; at runtime it returns early when the container is
	    /// inactive or its data source is already initialized. The driver settings file name, the
	    /// container name plus the handler's suffix, is prepared before that check, so it happens
	    /// even when nothing else does.
	    /// </summary>
	    protected override void Init()
	    {
            string[] localFileNames =
            {
                $"{Name}{RunTimeDriverSettingsFileHandler.DriverSettings}"
            };
	        RunTimeDriverSettingsFileHandler.PrepareAppDataSettings(localFileNames);

            if (!PeldevioDesignerProperties.IsInDesignMode && (!isActive || isDataSourceInitialized))
            {
                return;
            }

            // The steps run in this order: namespace defaults must exist before the UA adapter is
            // built, the adapter must exist before batch activation and driver calls, and the flag
            // is set last so a failure leaves the container uninitialized.
            base.Init();

            PrepareOpcUaNamespaceInfos();

            RegisterControllerIfClientStatusServiceIsAvailable();

	        CreateDataSource();

            BatchActivationStartIfRuntimeActivationHandlerIsStarted();

            PutTargetSystemInformationToDriver();

            isDataSourceInitialized = true;
        }

        /// <summary>
        /// Disposes the previous adapter only when the type-changed flag is set; the flag is not
        /// cleared here. For a DataSourceType outside the three cases the current data source stays
        /// and is still initialized.
        /// </summary>
        void CreateDataSource()
        {
            if (isDataSourceTypeChanged)
            {
                DestroyDataSource();
            }

            switch (DataSourceType)
            {
                case DataSourceType.OPCClassicDataSource:
                    CreateClassicOpcAdapter();
                    break;
                case DataSourceType.OPCClassicExternalDataSource:
                    CreateClassicExternalOpcAdapter();
                    break;
                case DataSourceType.OPCUADataSource:
                    CreateOpcUaAdapter();
                    break;
            }

            OnInitializingDataSource();

            dataSource.Init();
        }


        /// <summary>
        /// Replaces the classic view with a new internal adapter that receives the previous classic
        /// object, and resets the UA view to the null object so UA properties stop reaching an old
        /// adapter.
        /// </summary>
        private void CreateClassicOpcAdapter()
        {
            dataSourceOpcClassic = new DataSourceOpcClassicInternal(this, dataSourceOpcClassic);
            dataSource = dataSourceOpcClassic;
            opcUaServer = dataSourceNullObject as IDataSourceOpcUa;
        }

		/// <summary>
		/// Same pattern as the internal case but builds the external adapter, which
		/// classicExternalOpcServer and ForceReconnectExternalOpcServer then reach.
		/// </summary>
		private void CreateClassicExternalOpcAdapter()
		{
            dataSourceOpcClassic = new DataSourceOpcClassicExternal(this, dataSourceOpcClassic);
            dataSource = dataSourceOpcClassic;
			opcUaServer = dataSourceNullObject as IDataSourceOpcUa;
        }

        /// <summary>
        /// The previous UA object, the null object at first, is passed in, so settings written to
        /// it before Init are available to the new adapter; the classic view goes back to the null
        /// object.
        /// </summary>
        private void CreateOpcUaAdapter()
        {
            opcUaServer = new DataSourceOpcUa(this, opcUaServer);

            dataSource = opcUaServer;

            dataSourceOpcClassic = dataSourceNullObject as IDataSourceOpcClassic;
        }

        /// <summary>
        /// Only adapters implementing IDisposable are disposed; the field keeps the disposed object
        /// until a create method replaces it.
        /// </summary>
        private void DestroyDataSource()
        {
            if (dataSource is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        /// <summary>
        /// A missing service is treated as no batch activation; when a batch activation is already
        /// running, the new adapter joins it straight after creation.
        /// </summary>
        private void BatchActivationStartIfRuntimeActivationHandlerIsStarted()
        {
            IBatchActivationService batchActivationService = ServiceContainerCF.GetServiceSafe<IBatchActivationService>();
            if (batchActivationService == null)
            {
                return;
            }
            if (batchActivationService.BatchActivationStarted)
            {
                dataSource.BatchActivationStart();
            }
        }

        /// <summary>
        /// The status service is optional; without it the container is simply not registered.
        /// </summary>
        private void RegisterControllerIfClientStatusServiceIsAvailable()
        {
            IOPCClientStatusService opcClientStatusService = ServiceContainerCF.GetServiceSafe<IOPCClientStatusService>();
            opcClientStatusService?.RegisterController(this);
        }

        /// <summary>
        /// isRuntime is true when a Site is set; only without a Site does the name default to the
        /// type name, for example DataSourceContainer.
        /// </summary>
        void InitializeName()
        {
            if (isRuntime)
            {
                return;
            }

            Name = GetType().Name;
        }

        /// <summary>
        /// Defaults for refresh import: unused items are deleted, a verification dialog is shown
        /// and addresses are not compared.
        /// </summary>
        void InitializeImportSettings()
        {
            DeleteUnusedOnRefreshImport = true;
            UseVerificationDialogOnRefresh = true;
            CompareAddressesOnRefreshImport = false;
        }

        /// <summary>
        /// Applies the IsActive flag at runtime. When active it re-initializes the existing adapter
        /// or runs a full Init, connects the items through the OPC client service, then runs the
        /// global controller and this container. When inactive it stops the container and
        /// disconnects the items only if a data source was initialized.
        /// </summary>
        void UpdateActiveState()
        {
            if (!projectRead)
            {
                return;
            }

            if (isActive)
            {
                if (isDataSourceInitialized)
                {
                    dataSource.Init();
                }
                else
                {
                    Init();
                }

                serviceLazy.Value.ConnectDataItems(Name, DataItems);
                ((IStartup)serviceLazy.Value.GlobalController).Run();
                ((IStartup)this).Run();
                return;
            }

            ((IStoppable)this).Stop();
            if (isDataSourceInitialized)
            {
                serviceLazy.Value.DisconnectDataItems(Name, DataItems);
            }
        }

		/// <summary>
		/// projectRead is set before the IsActive check, so even a container that starts inactive
		/// will react to a later IsActive change.
		/// </summary>
		protected override void Run()
		{
            projectRead = true;
            if (IsActive == false)
            {
                return;
            }

            base.Run();

            dataSource.Run();
		}

		/// <summary>
		/// The disposed flag makes repeat calls skip item and adapter disposal, but base.Dispose
		/// still runs on each call. With disposing false only the flag is set.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				disposed = true;

				if (disposing)
				{
					(dataItems as IDisposable)?.Dispose();

					(dataSource as IDisposable)?.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Save and Delete pass the target path and file name to the driver, or to the null driver
		/// when the adapter is not one.
		/// </summary>
		protected override void Save(string path, string fileName)
        {
            driver.SaveDriverSettings(path, fileName);
        }

		protected override void Delete(string path, string fileName)
		{
			driver.DeleteDriverSettings(path, fileName);
		}

		/// <summary>
		/// Build and simulation file lists come from the current adapter, so they depend on which
		/// type Init created.
		/// </summary>
		protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
		{
			return dataSource.GetBuildFiles(sourcePath, fileName, buildTarget);
		}

		protected override string[] GetSimulationFiles(TargetPlatform buildTarget)
		{
			return dataSource.GetSimulationFiles(buildTarget);
		}

		/// <summary>
		/// Cookie-based add and remove go straight to the adapter and do not touch the DataItems
		/// collection.
		/// </summary>
		protected virtual void AddDataItem(int cookie, IDataItem dataItem)
		{
			dataSource.AddDataItem(cookie, dataItem);
		}

		/// <summary>
		/// Rejects anything that is not an IDataItem, including null, with ArgumentException;
		/// otherwise the item joins DataItems, which raises ListChanged and with it a change
		/// notification.
		/// </summary>
		protected override void AddDataItem(IDataItemBase dataItemBase)
		{
			IDataItem dataItem = dataItemBase as IDataItem;
			if (dataItem == null)
			{
				throw new ArgumentException(ToolsTextsCF.DataSourceContanerErrorAddNull);
			}
			DataItems.Add(dataItem);
		}

		protected virtual void RemoveDataItem(int cookie)
		{
			dataSource.RemoveDataItem(cookie);
		}

		protected override void RemoveDataItem(IDataItemBase dataItemBase)
		{
			IDataItem dataItem = dataItemBase as IDataItem;
			if (dataItem == null)
			{
				throw new ArgumentException(ToolsTextsCF.DataSourceContanerErrorRemoveNull);
			}
			DataItems.Remove(dataItem);
		}

        protected virtual void Stop()
        {
            dataSource.Stop();
        }

        protected virtual void BeginInit()
        {
            initialized = true;
        }
        /// <summary>
        /// Clears the Initializing flag first, then in design mode runs a full Init so the designer
        /// sees a live adapter after loading.
        /// </summary>
        protected virtual void EndInit()
        {
            initialized = false;

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                Init();
            }
        }

        /// <summary>
        /// Changes the prefix of all DataItems if OPC client server version changes.
        /// </summary>
        /// <param name="oldDataSourceType">The old data source type.</param>
        protected virtual void ChangeDataItemsPrefix(DataSourceType oldDataSourceType)
        {
            if (oldDataSourceType == DataSourceType)
            {
                return;
            }

            // remove prefix
            if (oldDataSourceType == DataSourceType.OPCUADataSource)
            {
                RemoveDataItemsNamespacePrefix();
            }
            else if(DataSourceType == DataSourceType.OPCUADataSource)
            {
                UpdateDataItemsNamespacePrefix();
            }
        }

        /// <summary>
        /// The first ArgumentException from the resolver ends the whole pass, so items after it
        /// keep their prefix. Empty IDs are skipped without calling the resolver.
        /// </summary>
        void RemoveDataItemsNamespacePrefix()
        {
            foreach (IDataItem dataItem in dataItems)
            {
                try
                {
                    if (string.IsNullOrEmpty(dataItem.ItemID))
                    {
                        continue;
                    }
                    dataItem.ItemID = nodeNameResolver.RemoveNamespace(dataItem.ItemID);
                }
                catch (ArgumentException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Every ID, empty ones included, goes through the resolver; an ArgumentException stops the
        /// pass and later items are left as they were.
        /// </summary>
        void UpdateDataItemsNamespacePrefix()
        {
            foreach (IDataItem dataItem in dataItems)
            {
                try
                {
                    dataItem.ItemID = nodeNameResolver.GetValidDataItemId(dataItem.ItemID);
                }
                catch (ArgumentException)
                {
                    return;
                }
            }
        }

		/// <summary>
		/// Only the UA view can check URLs; for classic types the null object answers.
		/// </summary>
		protected virtual bool ValidateAndCorrectUrl(string url, out string correctedUrl, out string validationError)
        {
			return opcUaServer.ValidateAndCorrectUrl(url, out correctedUrl, out validationError);
        }

		/// <summary>
		/// Convenience overload that drops the corrected address and returns only the verdict.
		/// </summary>
		protected virtual bool ValidateAddress(string address)
		{
			string validAddress;
			return ValidateAddress(address, out validAddress);
		}

		protected virtual bool ValidateAddress(string address, out string validAddress)
		{
			return dataSource.ValidateAddress(address, out validAddress);
		}

		/// <summary>
		/// The next ID is computed by the current adapter from the previous item and an offset, so
		/// its format follows the active type.
		/// </summary>
		protected virtual string GetNextItemID(IDataItem previousDataItem, int offsetToAdd)
        {
            return dataSource.GetNextItemID(previousDataItem, offsetToAdd);
        }

        protected virtual void UpdateDataItemsConnection(bool force)
        {
            dataSource.UpdateDataItemsConnection(force);
        }
   
		/// <summary>
		/// Load and save of driver settings reach the null driver when the adapter does not
		/// implement the driver interface.
		/// </summary>
		protected virtual void SaveDriverSettings()
		{
			driver.SaveDriverSettings();
		}

		protected virtual void LoadDriverSettings()
        {
 			driver.LoadDriverSettings();
        }

		protected virtual bool SupportsShowDriverSettings(object pDriver)
        { 
	        return driver.SupportsShowDriverSettings(pDriver);
        }

        protected virtual bool ShowDriverSettings(object pDriver, IntPtr parentWindowHandle, Func<bool> showControllerSettingsDialogFallback)
        {
	        return driver.ShowDriverSettings(pDriver, parentWindowHandle, showControllerSettingsDialogFallback);
        }

        protected virtual void PutIndexValue(short index, short value)
        {
            dataSource.PutIndexValue(index, value);
        }

        /// <summary>
        /// Handlers are kept in the private delegate field; the IPeldevioNotifyPropertyChanging
        /// event adds and removes through this one.
        /// </summary>
        protected virtual event EventHandler<PropertyChangingEventArgs> PropertyChanging
        {
            add
            {
                propertyChanging += value;
            }
            remove
            {
                propertyChanging -= value;
            }
        }

 		/// <summary>
 		/// Does nothing when no handler is attached.
 		/// </summary>
 		protected virtual void FirePropertyChanging(string propertyName, object oldValue, object newValue)
		{
			propertyChanging?.Invoke(this, new PropertyChangingEventArgs("Name", oldValue, newValue));
		}

		/// <summary>
		/// Explicit IDataSourceContainer members below mostly forward to the public or protected
		/// members above, so change notifications and adapter routing stay the same whichever way a
		/// caller reaches them.
		/// </summary>
		bool IDataSourceContainer.ControllerActive
        {
            get { return dataSource.IsControllerActive; }
        }

        string IDataSourceContainer.ID
        {
            [DebuggerStepThrough]
            get { return ID; }
            [DebuggerStepThrough]
            set { ID = value; }
        }

        bool IDataSourceContainer.IsActive
        {
            [DebuggerStepThrough]
            get { return IsActive; }
            [DebuggerStepThrough]
            set { IsActive = value; }
        }

        bool IDataSourceContainer.IsPublic
        {
            [DebuggerStepThrough]
            get { return base.IsPublic; }
            [DebuggerStepThrough]
            set { base.IsPublic = value; }
        }

        string IDataSourceContainer.Driver
        {
            [DebuggerStepThrough]
            get { return Driver; }
            [DebuggerStepThrough]
            set { Driver = value; }
        }

        IDataItemDataSource IDataSourceContainer.DataSource
        {
            [DebuggerStepThrough]
            get { return ControllerSource; }
        }

        DataSourceType IDataSourceContainer.DataSourceType
        {
            [DebuggerStepThrough]
            get { return DataSourceType; }
            [DebuggerStepThrough]
            set { DataSourceType = value; }
        }

        object IDataSourceContainer.DriverObject
        {
            [DebuggerStepThrough]
            get { return DriverObject; }
        }

        bool IDataSourceContainer.IsInternalVariables
        {
            [DebuggerStepThrough]
            get { return IsInternalVariables; }
            [DebuggerStepThrough]
            set { IsInternalVariables = value; }
        }

        bool IDataSourceContainer.IsDriverLoaded
        {
            [DebuggerStepThrough]
            get { return IsDriverLoaded; }
        }

        string IDataSourceContainer.ServerName
        {
            [DebuggerStepThrough]
            get { return Servername; }
            [DebuggerStepThrough]
            set { Servername = value; }
        }

        string IDataSourceContainer.Node
        {
            [DebuggerStepThrough]
            get { return Node; }
            [DebuggerStepThrough]
            set { Node = value; }
        }

        string IDataSourceContainer.Url
        {
            [DebuggerStepThrough]
            get { return Url; }
            [DebuggerStepThrough]
            set { Url = value; }
        }

        /// <summary>
        /// The interface's UserName and Password forward to the Encrypted properties, which in turn
        /// read and write the UA view's UserName and Password.
        /// </summary>
        string IDataSourceContainer.UserName
        {
            [DebuggerStepThrough]
            get { return EncryptedUserName; }
            [DebuggerStepThrough]
            set { EncryptedUserName = value; }
        }

        string IDataSourceContainer.Password
        {
            [DebuggerStepThrough]
            get { return EncryptedPassword; }
            [DebuggerStepThrough]
            set { EncryptedPassword = value; }
        }

		string IDataSourceContainer.DriverInitializationString
		{
			get => DriverInitializationString;
			set => DriverInitializationString = value;
		}

		DriverFormat IDataSourceContainer.DriverFormat { get => DriverFormat; set => DriverFormat = value; }


		bool IDataSourceContainer.Initializing
        {
            [DebuggerStepThrough]
            get { return Initializing; }
        }

        bool IDataSourceContainer.IsControllerConnected
        {
            [DebuggerStepThrough]
            get { return IsControllerConnected; }
        }

        bool IDataSourceContainer.IsControllerAccessible
        {
            [DebuggerStepThrough]
            get { return IsControllerAccessible; }
        }

        bool IDataSourceContainer.IsArrayTagSupported
        {
            [DebuggerStepThrough]
            get { return IsArrayTagSupported; }
        }

        string IDataSourceContainer.TargetInfoString
        {
            get {  return TargetInfoString; }
            set { TargetInfoString = value; }
        }

        IOpcUaNamespaceInfos IDataSourceContainer.OpcUaNamespaceInfos
        {
            get { return OpcUaNamespaceInfos; }
            set { OpcUaNamespaceInfos = value; }
        }

        char IDataSourceContainer.OpcUaNamespaceNameBrowseNameSeparator { get => OpcUaNamespaceNameBrowseNameSeparator; set => OpcUaNamespaceNameBrowseNameSeparator = value; }

        string IDataSourceContainer.OpcUaDefaultNamespaceName { get => OpcUaDefaultNamespaceName; set => OpcUaDefaultNamespaceName = value; }

        int IDataSourceContainer.OpcUaMaxSubscriptions { get => OpcUaMaxSubscriptions; set => OpcUaMaxSubscriptions = value; }

        int IDataSourceContainer.OpcUaMaxSubscriptionItems { get => OpcUaMaxSubscriptionItems; set => OpcUaMaxSubscriptionItems = value; }

        int IDataSourceContainer.OpcUaConnectionDelay { get => OpcUaConnectionDelay; set => OpcUaConnectionDelay = value; }
        bool IDataSourceContainer.OpcUaUsePollGroupValues
        {
            [DebuggerStepThrough]
            get { return OpcUaUsePollGroupValues; }
            [DebuggerStepThrough]
            set { OpcUaUsePollGroupValues = value; }
        }

        double IDataSourceContainer.OpcUaSamplingInterval { get => OpcUaSamplingInterval; set => OpcUaSamplingInterval = value; }

        uint IDataSourceContainer.OpcUaQueueSize { get => OpcUaQueueSize; set => OpcUaQueueSize = value; }

        OpcUaMessageSecurityMode IDataSourceContainer.OpcUaMessageSecurityMode { get => OpcUaMessageSecurityMode; set => OpcUaMessageSecurityMode = value; }

        OpcUaSecurityPolicy? IDataSourceContainer.OpcUaSecurityPolicy { get => OpcUaSecurityPolicy; set => OpcUaSecurityPolicy = value; }

        /// <summary>
        /// Reaches the private property, so a changed count fires
        /// DataSourceContainerNotConnectedDataItemsDropped.
        /// </summary>
        int IDataSourceContainer.NotConnectedDataItemsDropped { get => NotConnectedDataItemsDropped; set => NotConnectedDataItemsDropped = value; }

        /// <summary>
        /// Goes to classicExternalOpcServer, which is the external adapter when one is active and
        /// otherwise the null object cast to the external interface.
        /// </summary>
        uint IDataSourceContainer.ExternalOpcTimeoutCounter
        {
            [DebuggerStepThrough]
            get { return classicExternalOpcServer.ExternalOpcTimeoutCounter; }
            [DebuggerStepThrough]
            set { classicExternalOpcServer.ExternalOpcTimeoutCounter = value; }
        }

        IDataSourceContainerAdapter IDataSourceContainer.Adapter
        {
            [DebuggerStepThrough]
            get
            {
                return Adapter;
            }
        }

        bool IDataSourceContainer.IsDataSourceTypeChanged
        {
            [DebuggerStepThrough]
            get { return isDataSourceTypeChanged; }
            [DebuggerStepThrough]
            set { isDataSourceTypeChanged = value; }
        }

        /// <summary>
        /// Same Init as the lifecycle override, with its early return at runtime when inactive or
        /// already initialized.
        /// </summary>
        void IDataSourceContainer.Init()
        {
            Init();
        }

        /// <summary>
        /// Changes the prefix of all DataItems if OPC client server version changes.
        /// </summary>
        /// <param name="oldDataSourceType">The old data source type.</param>
        void IDataSourceContainer.ChangeDataItemsPrefix(DataSourceType oldDataSourceType)
        {
            ChangeDataItemsPrefix(oldDataSourceType);
        }

		bool IDataSourceContainer.ValidateAddress(string address)
		{
			return ValidateAddress(address);
		}

		bool IDataSourceContainer.ValidateAddress(string address, out string validAddress)
		{
			return ValidateAddress(address, out validAddress);
		}

		bool IDataSourceContainer.ValidateAndCorrectUrl(string url, out string correctedUrl, out string validationError)
        {
            return ValidateAndCorrectUrl(url, out correctedUrl, out validationError);
        }

		void IDataSourceContainer.AddDataItem(int cookie, IDataItem dataItem)
		{
			AddDataItem(cookie, dataItem);
		}

		void IDataSourceContainer.RemoveDataItem(int cookie)
		{
			RemoveDataItem(cookie);
		}

		[DebuggerStepThrough]
		void IDataSourceContainer.BatchStart()
        {
            BatchStart();
        }
		
        [DebuggerStepThrough]
		void IDataSourceContainer.BatchCommit()
		{
            BatchCommit();
		}

        [DebuggerStepThrough]
        void IDataSourceContainer.BatchAsyncCommit()
        {
            BatchAsyncCommit();
        }
        [DebuggerStepThrough]
        void IDataSourceContainer.PutIndexValue(short index, short value)
        {
            PutIndexValue(index, value);
        }

		[DebuggerStepThrough]
		void IDataSourceContainer.SetActiveState(IDataItem dataItem, BEACTIVETYPE activeType)
		{
			SetActiveState(dataItem, activeType);
		}

		[DebuggerStepThrough]
        void IDataSourceContainer.PutProjectPathToDriver(string projectPath)
        {
            driver.PutProjectPathToDriver(projectPath);
        }

		[DebuggerStepThrough]
		void IDataSourceContainer.PutTargetSystemInformationToDriver()
		{
			PutTargetSystemInformationToDriver();
		}

        [DebuggerStepThrough]
        void IDataSourceContainer.UpdateDataItemsConnection(bool force)
        {
            UpdateDataItemsConnection(force);
        }

        [DebuggerStepThrough]
	    List<IDataItem> IDataSourceContainer.FindUnconnectedDataItems()
	    {
	        return dataSource.FindUnconnectedDataItems() ;
	    }

        string IDataSourceContainer.GetNextItemID(IDataItem dataItem, int offsetToAdd)
        {
            return GetNextItemID(dataItem, offsetToAdd);
        }

	    void IDataSourceContainer.SaveDriverSettings()
        {
            SaveDriverSettings();
        }

        void IDataSourceContainer.LoadDriverSettings()
        {
            LoadDriverSettings();
        }

		bool IDataSourceContainer.SupportsShowDriverSettings(object driver)
        {
            return SupportsShowDriverSettings(driver);
        }

		/// <summary>
		/// Two-argument overload passes no fallback for the controller settings dialog.
		/// </summary>
		bool IDataSourceContainer.ShowDriverSettings(object driver, IntPtr parentWindowHandle)
		{
			return ShowDriverSettings(driver, parentWindowHandle, null);
		}

		bool IDataSourceContainer.ShowDriverSettings(object driver, IntPtr parentWindowHandle, Func<bool> showControllerSettingsDialogFallback)
        {
           return ShowDriverSettings(driver, parentWindowHandle, showControllerSettingsDialogFallback);
        }

        /// <summary>
        /// Reaches the external adapter only when the current classic view is one; otherwise the
        /// null object cast receives the call.
        /// </summary>
        [DebuggerStepThrough]
		void IDataSourceContainer.ForceReconnectExternalOpcServer()
        {
            classicExternalOpcServer.ForceReconnectExternalOpcServer();
        }

        /// <summary>
        /// Write-only; the mode goes to the driver view, or to the null driver when the adapter is
        /// not a driver.
        /// </summary>
        ControllerDriverWaitMode IDataSourceContainer.WaitMode { set => driver.WaitMode = value; }

        #region Explicit interface implementation

        #region ISupportInitialize

        [DebuggerStepThrough]
        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        [DebuggerStepThrough]
        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        #endregion

        /// <summary>
        /// Builds a new read-only snapshot on each read, holding the items that are IDataItemBase;
        /// later changes to DataItems do not show up in it.
        /// </summary>
        ReadOnlyCollection<IDataItemBase> IControllerBase.DataItemBases => new ReadOnlyCollection<IDataItemBase>(DataItems.OfType<IDataItemBase>().ToList());

        event EventHandler<PropertyChangingEventArgs> IPeldevioNotifyPropertyChanging.PropertyChanging
        {
            add
            {
                PropertyChanging += value;
            }
            remove
            {
                PropertyChanging -= value;
            }
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        void IStoppable.Stop()
        {
            Stop();
        }

        /// <summary>
        /// Reports a repair whenever NotConnectedDataItemsDropped is above zero.
        /// </summary>
        bool IDesignerProjectItemRepair.IsRepairedOnLoad
        {
            get { return dataItemsUpdated; }
        }

        /// <summary>
        /// Records the dirty state for IsDirty before raising the same notification as the public
        /// SetDirty.
        /// </summary>
        void IDesignerProjectItemRepair.SetDirty()
        {
            markedDirty = true;
            SetDirty();
        }

        // Set once the container has been marked as needing a save through the repair interface.
        private bool markedDirty;

        /// <summary>
        /// Nothing here clears markedDirty, so once the repair interface has marked the container
        /// it stays dirty for the object's lifetime.
        /// </summary>
        bool IDesignerProjectItemRepair.IsDirty
        {
            get { return markedDirty; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// True only between BeginInit and EndInit.
        /// </summary>
        protected internal virtual bool Initializing
        {
            [DebuggerStepThrough]
            get { return initialized; }
        }

        protected internal virtual bool IsControllerConnected
        {
            get { return dataSource.IsControllerConnected; }
        }

        protected internal virtual bool IsControllerAccessible
        {
            get { return dataSource.IsControllerAccessible; }
        }

        protected internal virtual bool IsArrayTagSupported
        {
            get { return dataSource.IsArrayTagSupported; }
        }

        /// <summary>
        /// Null when the adapter does not implement IDataItemDataSource; DriverVersion and
        /// IDataSourceContainer.DataSource pass that null on.
        /// </summary>
        protected virtual IDataItemDataSource ControllerSource
        {
            get { return dataSource as IDataItemDataSource; }
        }

        protected virtual object DriverObject
        {
            get { return driver.DriverObject; }
        }

        protected virtual bool IsDriverLoaded
        {
            get { return driver.IsDriverLoaded; }
        }

        private IDataSourceOpc dataSource
        {
            get => dataSourceOpc;
            set => dataSourceOpc = value;
        }
        private IDataSourceOpcClassic DataSourceOpcClassic
        {
            get => dataSourceOpcClassic;
            set => dataSourceOpcClassic = value;
        }

        private bool isDataSourceInitialized
        {
            get => dataSourceInitialized;
            set => dataSourceInitialized = value;
        }

        /// <summary>
        /// Cast of the classic view to the external interface, with the null object cast as
        /// fallback when the classic view is not an external adapter.
        /// </summary>
        private IDataSourceOpcClassicExternal classicExternalOpcServer
        {
            get
            {
                if (DataSourceOpcClassic is IDataSourceOpcClassicExternal)
                {
                    return DataSourceOpcClassic as IDataSourceOpcClassicExternal;
                }
                return dataSourceNullObject as IDataSourceOpcClassicExternal;
            }
        }

        private IDataSourceOpcUa OpcUaServer
        {
            get => opcUaServer;
            set => opcUaServer = value;
        }

        /// <summary>
        /// Returns the adapter when it also implements IDataSourceDriver, else the shared null
        /// driver, so every driver call in this class has a target.
        /// </summary>
        private IDataSourceDriver driver
        {
            get
            {
                IDataSourceDriver driver = dataSource as IDataSourceDriver;
                return driver == null ? dataSourceDriverNullObject : driver;
            }
        }

        private bool isControllerActive => dataSource.IsControllerActive;

        private bool isRuntime => Site != null;

        /// <summary>
        /// Only fires a change when the count actually differs.
        /// </summary>
        private int NotConnectedDataItemsDropped
        {
            get => notConnectedDataItemsDropped;
            set
            {
                if (notConnectedDataItemsDropped == value)
                {
                    return;
                }

                notConnectedDataItemsDropped = value;
                FirePropertyChanged("DataSourceContainerNotConnectedDataItemsDropped");
            }
        }

        private bool dataItemsUpdated => NotConnectedDataItemsDropped > 0;

        private bool isDataSourceTypeChanged
        {
            get => dataSourceTypeChanged;
            set => dataSourceTypeChanged = value;
        }

        #endregion

        #region SetActiveState

        /// <summary>
        /// Batch activation start, commit and abort forward to the adapter; commit returns the
        /// adapter's transaction ID, which abort later takes back.
        /// </summary>
        protected override void BatchActivationStart()
        {
            dataSource.BatchActivationStart();
        }

        protected override uint BatchActivationCommit()
        {
            return dataSource.BatchActivationCommit();
        }

        protected override void BatchActivationAbort(uint transactionID)
        {
            dataSource.BatchActivationAbort(transactionID);
        }

        #endregion


        #region Events

        /// <summary>
        /// Null-conditional invoke, so with no subscribers CreateDataSource goes straight on to the
        /// adapter's Init.
        /// </summary>
        void OnInitializingDataSource()
        {
            InitializingDataSource?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reacts on data items change events of the controller.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDataItemsListChanged(object sender, ListChangedEventArgs e)
        {
            this.FirePropertyChanged("DataSourceContainerDataItems");
        }

        #endregion
    }
}
