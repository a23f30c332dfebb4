/*
 * Gathers the controllers from the global reference service once root configuration loading
 * reaches its Initialize stage. The single global controller is kept apart and the data-source
 * controllers go into a bindable list. It then builds a case-insensitive index of tags by name
 * from the global controller, connects every writable tag to the data items of the active
 * controllers (optionally adding temporary items for tag address overrides), registers the
 * controllers with the batch service and raises ControllersInitialized. It also loads and saves
 * per-controller runtime settings as XML with a backup copy, and keeps at most one runtime driver
 * settings dialog open. Each interface member forwards to a class member, most of them protected
 * virtual. TagsByName, GlobalController and m_StructuredInstanceNames are only assigned during
 * that initialization, so members that read them depend on it having run.
 */
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Instantiation;
using log4net;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.IO;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Measurement;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public class OpcClientServiceCF : IOpcClientServiceCF
    {
        #region variables
        /// <summary>
        /// One logger shared by all instances; it records failures while reading the runtime
        /// settings file.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(OpcClientServiceCF));
        /// <summary>
        /// Replaced with a new NotificationLogic each time the primary settings file fails to
        /// parse, so it holds only the most recent one.
        /// </summary>
        private NotificationLogic notificationCF;
        #endregion
        #region const
        private const string tempFileString = "DynDataItem";
        /// <summary>
        /// Holds only the data-source controllers, never the global controller. It is filled in
        /// InitializeControllers, and the same instance is handed out through Controllers, so
        /// consumers see later changes.
        /// </summary>
        private readonly ExtendedBindingList<IDataSourceContainer> controllers;
        /// <summary>
        /// Lazy, so the reference service is resolved on the first controller query rather than in
        /// the constructor.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        /// <summary>
        /// Holds a full file name rather than an extension. It is the fallback file when the
        /// primary file fails to parse, and it is the file rewritten after every settings load.
        /// </summary>
        private const string backupExtension = "ControllerRunTimeSettingsBackup.xml";
        /// <summary>
        /// The primary settings file; SaveControllerRunTimeSettings writes here unless another name
        /// is given.
        /// </summary>
        public const string ConfigFileName = "ControllerRunTimeSettings.xml";
        /// <summary>
        /// Name of the root element written on save; loading does not check it, because it searches
        /// for controller elements at any depth.
        /// </summary>
        public const string ControllerRunTimeSettingConfigurationElement = "Configuration";
        public const string ControllerRunTimeSettingControllerElement = "Controller";
        #endregion

        /// <summary>
        /// Static, so one helper serves all instances; only its CreateWriteThrough is used, when
        /// saving settings.
        /// </summary>
        private static readonly FileHelperCF fileHelperCF = new FileHelperCF();
        /// <summary>
        /// Supplies the tag address overrides that GetDynamicAddressMapping turns into temporary
        /// data items.
        /// </summary>
        private readonly TagOverrideReader tagOverrideReader;
        /// <summary>
        /// Backing field for BatchService; stays null until first access.
        /// </summary>
        IBatchService batchService;
        private EventHandler controllersInitialized;

        /// <summary>
        /// Non-null exactly while a dialog opened by ShowRunTimeDriverSettings is showing; this is
        /// what limits it to one instance.
        /// </summary>
        private RunTimeDriverSettings runTimeDriverSettingsDialog;
        private EventHandler runTimeDriverSettingsClosed;
        /// <summary>
        /// Counter handed out by GetDriverNumber; it starts at 0 and is never reset.
        /// </summary>
        private int driverNumber;
        /// <summary>
        /// Keyed case-insensitively and filled from the global controller's writeable tag names;
        /// FindTag, GetTagNames and GetDynamicAddressMapping read it.
        /// </summary>
        protected IDictionary<string, IBasicTag> TagsByName { get; set; }

        /// <summary>
        /// Created in InitializeGlobalDataItems; the tag traversal it wraps only runs when
        /// GetTagNames is first asked to include instances.
        /// </summary>
        protected LazyCF<IEnumerable<string>> m_StructuredInstanceNames;
        /// <summary>
        /// When the enumeration yields more than one global controller, the last one seen is kept.
        /// </summary>
        private IGlobalController globalController;

        #region static constructor
        static OpcClientServiceCF()
        {
        }
        #endregion

        #region constructor
        /// <summary>
        /// The fields are assigned before Initialize, so a subclass override of that virtual call
        /// already sees them. Initialize only subscribes to an event; the real controller setup
        /// happens later, when configuration loading signals Initialize.
        /// </summary>
        public OpcClientServiceCF()
        {
            controllers = new ExtendedBindingList<IDataSourceContainer>();
            globalReferenceService = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
            tagOverrideReader = new TagOverrideReader();
            Initialize();
        }
        #endregion

        #region properties
        /// <summary>
        /// Resolves the batch service on first use and caches it; a null result is not cached, so
        /// the next access asks the container again.
        /// </summary>
        private IBatchService BatchService
        {
            get
            {
                if (batchService == null)
                {
                    batchService = ServiceContainerCF.GetService<IBatchService>();
                }
                return batchService;
            }
        }

        public virtual IExtendedBindingList<IDataSourceContainer> Controllers
        {
            get { return controllers; }
        }

        protected virtual IGlobalController GlobalController
        {
            get { return globalController; }
            set { globalController = value; }
        }

        /// <summary>
        /// Subclasses return false to skip reading tag overrides entirely; connect and disconnect
        /// then pass null override info to each tag.
        /// </summary>
        protected virtual bool AllowDynamicAddressMapping
        {
            get { return true; }
        }
        #endregion

        #region methods

        /// <summary>
        /// Requires IRootComponentService to be registered already, since the subscription is made
        /// from the constructor.
        /// </summary>
        protected virtual void Initialize()
        {
            IRootComponentService service = ServiceContainerCF.GetService<IRootComponentService>();
            service.ConfigurationLoading += RootComponentService_ConfigurationLoading;
        }

        #region eventhandler
        /// <summary>
        /// Acts only on the Initialize state and ignores all others. The order matters: controllers
        /// first, because InitializeGlobalDataItems needs GlobalController; then tags and data
        /// items; and the batch registration and event last, so listeners see connected
        /// controllers.
        /// </summary>
        private void RootComponentService_ConfigurationLoading(object sender, Core.Api.Event.EventArgs<Core.Component.Api.Instantiation.ConfigurationLoadingState> eventArgs)
        {
            if (eventArgs.Message == Core.Component.Api.Instantiation.ConfigurationLoadingState.Initialize)
            {
                InitializeControllers();
                InitializeGlobalDataItems();
                BatchService.RegisterControllers(Controllers);
                FireControllersInitialized();
            }
        }
        #endregion

        /// <summary>
        /// For each override, and for each of its addresses, a temporary DataItem is added to the
        /// named controller and its name recorded on the address. Addresses whose tag is not in
        /// TagsByName, or whose controller is missing or not a DataSourceContainer, are skipped.
        /// The counter spans all overrides: two overrides with two usable addresses each produce
        /// tempDataItemName0 to tempDataItemName3. No overrides means no items are added and an
        /// empty dictionary is returned.
        /// </summary>
        private IDictionary<string, TagOverrideInfo> GetDynamicAddressMapping()
        {
            var tagOverrideInfos = tagOverrideReader.ReadOverrides().ToArray();
            if (tagOverrideInfos.Length == 0)
            {
                return new Dictionary<string, TagOverrideInfo>();
            }

            var tempDataItemCounter = 0;
            // Case-insensitive, so controllers named "PLC" and "plc" would collide and
            // ToDictionary would throw.
            var controllersByName = Controllers.ToDictionary(controller => controller.Name, StringComparer.InvariantCultureIgnoreCase);
            
            foreach (var tagOverrideInfo in tagOverrideInfos)
            {
                var addresses = tagOverrideInfo.Addresses;
                for (int i = 0; i < addresses.Length; i++)
                {
                    ControllerAddress address = addresses[i];
                    TagsByName.TryGetValue(tagOverrideInfo.Tag, out var tag);
                    if (tag == null)
                    {
                        continue;
                    }

                    controllersByName.TryGetValue(address.ControllerName, out var controller);

                    // A null controller also lands here; the concrete type is required because its
                    // DataItems collection is written to.
                    if (!(controller is DataSourceContainer dataSourceController))
                    {
                        continue;
                    }

                    var tempDataItemName = $"tempDataItemName{tempDataItemCounter}";
                        
                    // The data type is taken from the tag; the remaining constructor arguments are
                    // fixed for every temporary item.
                    var item = new DataItem(tempDataItemName, address.Address, tag.GlobalDataTypeOrDataTypeIfDefault, (short) 1, 0, 1, (short) 0, false);
                    // The generated name is recorded on the address inside the override info,
                    // which is later handed to each tag's connect or disconnect call.
                    address.AddAssociatedDataItemName(tempDataItemName);
                    dataSourceController.DataItems.Add(item);
                    tempDataItemCounter++;
                }
            }

            // Keyed by tag name with the default, case-sensitive comparer, and it includes
            // overrides whose addresses were all skipped; two overrides for the same tag make
            // ToDictionary throw.
            return tagOverrideInfos.ToDictionary(info => info.Tag);
        }

        protected virtual IEnumerable<IControllerBase> GetGlobalControllers()
        {
            return globalReferenceService.Value.GetObjects<IGlobalController>(true);
        }

        /// <summary>
        /// InitializeControllers sorts whatever this returns, so an override changes which
        /// controllers the service manages.
        /// </summary>
        protected virtual IEnumerable<IControllerBase> GetAllControllers()
        {
            return globalReferenceService.Value.GetObjects<IControllerBase>(true);
        }

        /// <summary>
        /// Initializes the controllers according to the configurators.
        /// </summary>
        protected virtual void InitializeControllers()
        {
            // Global controllers never enter the list, and controllers that are neither global nor
            // data-source containers are dropped.
            foreach (IControllerBase c in GetAllControllers())
            {
                if (c is IGlobalController)
                {
                    GlobalController = (IGlobalController)c;
                    continue;
                }
                if (c is IDataSourceContainer)
                    controllers.Add((IDataSourceContainer)c);
            }
        }

        /// <summary>
        /// Requires GlobalController to be set by InitializeControllers first. The start and end
        /// timestamps share the same three strings so the stopwatch can pair them.
        /// </summary>
        protected virtual void InitializeGlobalDataItems()
        {
            FiresignalStartTimestamp("ControllerConfiguratorCF", "ConfigurationFinishedHandler", "GetAllTagsByController");
            // The index uses the WriteableNames predicate, while ConnectDataItems walks tags
            // selected with AllWritable. Two tag names differing only by case make ToDictionary
            // throw.
            TagsByName = GlobalController.GetAllTags<IBasicTag>(TagsPredicate.WriteableNames).ToDictionary(tag => tag.Name, StringComparer.InvariantCultureIgnoreCase);

            // This lookup is built before ConnectDataItems adds any temporary override items, so
            // it holds only the items present at this point.
            var dataItemsByControllerNameAndItemNameLookup = GetDataItemsByControllerNameAndItemName();

            ConnectDataItems(dataItemsByControllerNameAndItemNameLookup);

            // Wrapped lazily so the structured-instance traversal is not paid at startup.
            m_StructuredInstanceNames = new LazyCF<IEnumerable<string>>(GetStructuredInstanceNames);
            
            FiresignalEndTimestamp("ControllerConfiguratorCF", "ConfigurationFinishedHandler", "GetAllTagsByController");
        }

        /// <summary>
        /// Override info is read fresh on every call and shared by all tags; each tag chooses its
        /// own items from the controller-then-item lookup.
        /// </summary>
        protected virtual void ConnectDataItems(Dictionary<string, IDictionary<string, IDataItem>> dataItemsByControllerNameAndItemNameLookup)
        {
            // Get override info for every override not defined by static config table like 'DynamicAddress' tags.
            var tagOverrideInfo = AllowDynamicAddressMapping ? GetDynamicAddressMapping() : null;

            foreach (var tag in GlobalController.GetAllTags<IBasicTag>(TagsPredicate.AllWritable))
            {
                tag.ConnectToDataItems(dataItemsByControllerNameAndItemNameLookup, tagOverrideInfo);
            }
        }

        /// <summary>
        /// Mirrors ConnectDataItems: it reads the overrides again, which also runs
        /// GetDynamicAddressMapping's item creation, before asking each writable tag to disconnect.
        /// </summary>
        protected virtual void DisconnectDataItems(Dictionary<string, IDictionary<string, IDataItem>> dataItemsByControllerNameAndItemNameLookup)
        {
            // Get override info for every override not defined by static config table like 'DynamicAddress' tags.
            var tagOverrideInfo = AllowDynamicAddressMapping ? GetDynamicAddressMapping() : null;

            foreach (var tag in GlobalController.GetAllTags<IBasicTag>(TagsPredicate.AllWritable))
            {
                tag.DisconnectDataItems(dataItemsByControllerNameAndItemNameLookup, tagOverrideInfo);
            }
        }

        /// <summary>
        /// Only active controllers are included. The foreach cast means every active entry must be
        /// a DataSourceContainer, or an InvalidCastException is thrown. Controller names are keyed
        /// case-sensitively here, and duplicate controller or item names make Add or ToDictionary
        /// throw.
        /// </summary>
        protected virtual Dictionary<string, IDictionary<string, IDataItem>> GetDataItemsByControllerNameAndItemName()
        {
            var dataItemsByControllerNameAndItemNameLookup = new Dictionary<string, IDictionary<string, IDataItem>>();
            
            foreach (DataSourceContainer dataSourceController in Controllers.Where(dsc => dsc.IsActive))
            {
                var dataItemByNameLookup = dataSourceController.DataItems.ToDictionary(di => di.Name);
                
                dataItemsByControllerNameAndItemNameLookup.Add(dataSourceController.Name, dataItemByNameLookup);
            }

            return dataItemsByControllerNameAndItemNameLookup;
        }
        
        #endregion

        #region IOpcClientServiceCF Members

        #region DataItems
                
        /// <summary>
        /// Gets the instance paths of all structured tags, e.g. "GlobalInstance.LocalInstance.TagInstanceName".
        /// </summary>
        private string[] GetStructuredInstanceNames() => ServiceContainerCF.GetService<ITagTraverser>().GetAllPaths(GlobalController.GetAllTags<ITag>(TagsPredicate.Instances).ToArray()).ToArray();

        /// <summary>
        /// Currently not used/implemented.
        /// </summary>
        protected virtual IDataItemBase AddNewDataItem(string name, string id, IControllerBase controller)
        {
            return null;
        }

        protected virtual IDataItemBase AddNewDataItem<T>(string name, string id, IControllerBase controller) where T : IDataItemBase, new()
        {
            return null;
        }
        /// <summary>
        /// Currently not used/implemented.
        /// </summary>
        protected virtual IDataItemBase AddNewDataItem(Type itemType, string name, string id, IControllerBase controller)
        {
            return null;
        }

        /// <summary>
        /// Currently not used/implemented.
        /// </summary>
        protected virtual IDataItemBase AddNewDataItem(string name, string id, IControllerBase controller, System.Boolean logToAuditTrail, double offset, double gain, Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE beDataType, System.Int16 size)
        {
            return null;
        }

        protected virtual IDataItemBase AddNewDataItem(IGlobalDataItem globalDataItem, string id, string controllerName)
        {
            return null;
        }
        #endregion

        #region ControllerRunTimeSetting
        /// <summary>
        /// A missing primary file returns null. A file that fails to parse, with a backup name
        /// given, logs the error, shows a translated notification and loads the backup once, with
        /// no further fallback. A missing backup gives null, while a backup that also fails returns
        /// an empty XDocument with no root, which yields no controllers.
        /// </summary>
        private XDocument LoadControllerSettings(string folderPath, string fileName, string backupFileName = null)
        {
            var filePath = Path.Combine(folderPath, fileName);
            if (!File.Exists(filePath))
                return null;

            var resultDocument = new XDocument();
            try
            {
                resultDocument = XDocument.Load(filePath);
            }
            catch (Exception e)
            {
                if (backupFileName == null)
                {
                    return resultDocument;
                }
                log.Error($"{fileName}could not be loaded. Loading backup File {backupExtension}", e);
                notificationCF = new NotificationLogic(null);
                notificationCF.UpdateNotificationMessage(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.CorruptXDocument), fileName), 15, false);
                return LoadControllerSettings(folderPath, backupFileName);
            }
            return resultDocument;
        }

        /// <summary>
        /// Returns an empty list when no file exists. The Select is deferred, so attributes are
        /// read inside the foreach. Name, IsActive, Node, ServerName and Driver must be present,
        /// while Url and DataSourceType default to empty.
        /// </summary>
        protected virtual SortedList<string, ControllerRunTimeSetting> LoadControllerRunTimeSettings(string folderPath)
        {
            var controllerRunTimeSettings = new SortedList<string, ControllerRunTimeSetting>();

            RunTimeDriverSettingsFileHandler.PrepareAppDataSettings(new[] { ConfigFileName, backupExtension });
            var configXDocument = LoadControllerSettings(folderPath, ConfigFileName, backupExtension);

            if (configXDocument == null)
                return controllerRunTimeSettings;

            var controllerList = configXDocument
                .Descendants(ControllerRunTimeSettingControllerElement)
                .Select(x => new
                {
                    Name = x.Attribute(nameof(ControllerRunTimeSetting.Name)).Value,
                    IsActive = x.Attribute(nameof(ControllerRunTimeSetting.IsActive)).Value,
                    Url = x.Attribute(nameof(ControllerRunTimeSetting.Url)) != null ? x.Attribute(nameof(ControllerRunTimeSetting.Url)).Value : string.Empty,
                    Node = x.Attribute(nameof(ControllerRunTimeSetting.Node)).Value,
                    ServerName = x.Attribute(nameof(ControllerRunTimeSetting.ServerName)).Value,
                    Driver = x.Attribute(nameof(ControllerRunTimeSetting.Driver)).Value,
                    DataSourceMode = x.Attribute(nameof(ControllerRunTimeSetting.DataSourceType)) != null ? x.Attribute(nameof(ControllerRunTimeSetting.DataSourceType)).Value : string.Empty,
                });

            foreach (var controller in controllerList)
            {
                var tmpController = new ControllerRunTimeSetting();
                // A FormatException, for example IsActive="yes", logs the error and stops filling
                // this entry. Properties after the failing one keep their ControllerRunTimeSetting
                // defaults, and the entry is still added.
                try
                {
                    // bool.Parse accepts "true" or "False" in any case; "1" throws
                    // FormatException.
                    tmpController.IsActive = bool.Parse(controller.IsActive);
                    tmpController.Url = controller.Url;
                    tmpController.Node = controller.Node;
                    tmpController.ServerName = controller.ServerName;
                    tmpController.Driver = controller.Driver;
                    tmpController.DataSourceType = GetDataSourceType(controller.Driver, controller.DataSourceMode);
                }
                catch (FormatException ex)
                {
                    log.Error("ControllerRunTimeSettings.xml is corrupt, loading default values instead.", ex);
                }
                // SortedList.Add throws on a duplicate controller name, ending the whole load.
                controllerRunTimeSettings.Add(controller.Name, tmpController);
            }

            // Outside design mode every load rewrites the backup file from the settings just read.
            // If the primary file was corrupt, the backup is rewritten from its own contents.
            if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
                SaveControllerRunTimeSettings(controllerRunTimeSettings, folderPath, backupExtension);

            return controllerRunTimeSettings;
        }

        /// <summary>
        /// An explicit attribute wins and is parsed ignoring case, so "opc" works. Without one, an
        /// empty driver means Simulator and any driver name means Opc: Driver="" gives Simulator.
        /// </summary>
        private DataSourceType GetDataSourceType(string driver, string dataSourceModeAttribute)
        {
            if (!string.IsNullOrEmpty(dataSourceModeAttribute))
                return (DataSourceType)Enum.Parse(typeof(DataSourceType), dataSourceModeAttribute, true);
                return string.IsNullOrEmpty(driver) ? DataSourceType.Simulator : DataSourceType.Opc;
        }

        /// <summary>
        /// Writes one Controller element per entry in the list's sorted key order. Driver and Url
        /// are written as empty when null, while Node and ServerName are written as given.
        /// DataSourceType is saved by enum name, so a later load takes the explicit branch of
        /// GetDataSourceType.
        /// </summary>
        protected virtual void SaveControllerRunTimeSettings(SortedList<string, ControllerRunTimeSetting> controllerRunTimeSettings, string folderPath, string fileName = ConfigFileName)
        {
            var document = new XDocument();
            var configurationNode = new XElement(ControllerRunTimeSettingConfigurationElement);
            document.Add(configurationNode);
            foreach (var controllerRunTimeSetting in controllerRunTimeSettings)
            {
                var controllerNode = new XElement(
                    ControllerRunTimeSettingControllerElement,
                    new XAttribute(nameof(ControllerRunTimeSetting.Name), controllerRunTimeSetting.Key),
                    new XAttribute(nameof(ControllerRunTimeSetting.IsActive), controllerRunTimeSetting.Value.IsActive),
                    new XAttribute(nameof(ControllerRunTimeSetting.Node), controllerRunTimeSetting.Value.Node),
                    new XAttribute(nameof(ControllerRunTimeSetting.ServerName), controllerRunTimeSetting.Value.ServerName),
                    new XAttribute(nameof(ControllerRunTimeSetting.Driver), controllerRunTimeSetting.Value.Driver ?? string.Empty),
                    new XAttribute(nameof(ControllerRunTimeSetting.Url), controllerRunTimeSetting.Value.Url ?? string.Empty),
                    new XAttribute(nameof(ControllerRunTimeSetting.DataSourceType), controllerRunTimeSetting.Value.DataSourceType)
                    );
                configurationNode.Add(controllerNode);
            }

            // Converted to an XmlDocument so it can be saved to the stream from
            // CreateWriteThrough.
            var xmlDocument = document.ToXmlDocument();

            using (Stream stream = fileHelperCF.CreateWriteThrough(Path.Combine(folderPath, fileName)))
            {
                xmlDocument.Save(stream);
            }
        }
        #endregion

        #region DataItem
        /// <summary>
        /// Case-insensitive; returns null for unknown names or tags outside the writeable-names
        /// index.
        /// </summary>
        protected virtual IBasicTag FindTag(string name)
        {
            TagsByName.TryGetValue(name, out IBasicTag tag);
            return tag;
        }

        /// <summary>
        /// The concatenation is deferred and duplicates are not removed. The first call with
        /// includeInstances true triggers the lazy tag traversal.
        /// </summary>
        private IEnumerable<string> GetTagNames(bool includeInstances)
        {
            IEnumerable<string> tagNames = TagsByName.Keys;

            if (includeInstances)
            {
                tagNames = tagNames.Concat(m_StructuredInstanceNames.Value);
            }

            return tagNames;
        }
        #endregion

        #region RunTimeDriver

        /// <summary>
        /// Returns true without opening anything when a dialog is already showing. A dialog that
        /// reports itself unsupported is discarded with false, unless a showWithoutDiscover
        /// callback was passed, in which case it is shown anyway.
        /// </summary>
        private bool ShowRunTimeDriverSettings(string cmdLine, IntPtr mainWindowHandle, Func<bool> showWithoutDiscover)
        {
            if (runTimeDriverSettingsDialog != null)
            {
                //Only one instance of RunTimeDriverSettings should be created.
                return true;
            }

            runTimeDriverSettingsDialog = new RunTimeDriverSettings(cmdLine, mainWindowHandle, showWithoutDiscover);
            if (!runTimeDriverSettingsDialog.IsSupported && showWithoutDiscover == null)
            {
                runTimeDriverSettingsDialog = null;
                return false;
            }

            // Subscribing to Closed before Show makes sure the field is cleared, and a later call
            // can open a new dialog.
            runTimeDriverSettingsDialog.Closed += RunTimeDriverSettings_Closed;
            runTimeDriverSettingsDialog.Show();
            return true;
        }

        /// <summary>
        /// Unsubscribes before dropping the reference, then notifies listeners only after the field
        /// is null. A listener can therefore reopen the dialog at once.
        /// </summary>
        private void RunTimeDriverSettings_Closed(object sender, EventArgs e)
        {
            runTimeDriverSettingsDialog.Closed -= RunTimeDriverSettings_Closed;
            runTimeDriverSettingsDialog = null;
            FireRunTimeDriverSettingsClosed();
        }
        #endregion

        /// <summary>
        /// Explicit accessors over the backing field let subclasses override subscription; the
        /// interface event forwards here.
        /// </summary>
        protected virtual event EventHandler ControllersInitialized
        {
            add => controllersInitialized += value;
            remove => controllersInitialized -= value;
        }

        /// <summary>
        /// The null-conditional call makes firing with no subscribers a no-op.
        /// </summary>
        protected virtual void FireControllersInitialized()
        {
            controllersInitialized?.Invoke(this, EventArgs.Empty);
        }

        protected virtual event EventHandler RunTimeDriverSettingsClosed
        {
            add => runTimeDriverSettingsClosed += value;
            remove => runTimeDriverSettingsClosed -= value;
        }

        protected virtual void FireRunTimeDriverSettingsClosed()
        {
            runTimeDriverSettingsClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The key is built as "assembly.nameSpace.message", and the matching end call must use
        /// identical strings. Nothing is recorded when ShowInstantiateTimes is off.
        /// </summary>
        private static void FiresignalStartTimestamp(string assembly, string nameSpace, string message)
        {
            if (StopWatchCF.ShowInstantiateTimes)
            {
                StopWatchCF.SetTimestamp($"{assembly}.{nameSpace}.{message}");
            }
        }

        private static void FiresignalEndTimestamp(string assembly, string nameSpace, string message)
        {
            if (StopWatchCF.ShowInstantiateTimes)
            {
                StopWatchCF.ReportAndRemoveTimestamp($"{assembly}.{nameSpace}.{message}");
            }
        }

        /// <summary>
        /// This method is currently not in use.
        /// </summary>
        /// <param name="globalDataItem">GlobalDataItem includes also potential contained (nested) linked 'child' DataItems</param>
        protected virtual void CreateArrayTags(IGlobalDataItem globalDataItem)
        {
        }

        /// <summary>
        /// Matches the controller name exactly and case-sensitively; only the first match is
        /// updated, and an unknown name is ignored.
        /// </summary>
        protected virtual void SetExternalOpcTimeoutCounter(string controllerName, uint count)
        {
            var controller = Controllers.Where(controller => controller.Name == controllerName).FirstOrDefault();
            if (controller != null)
            {
                controller.ExternalOpcTimeoutCounter = count;
            }
        }

        /// <summary>
        /// Post-increment, so the first call returns 0, the next 1, and so on for the life of the
        /// instance.
        /// </summary>
        protected virtual int GetDriverNumber()
        {
            return driverNumber++;
        }

        /// <summary>
        /// Uses exact, case-sensitive matching on the first controller; an unknown name does
        /// nothing.
        /// </summary>
        protected virtual void ForceReconnectExternalOpcServer(string controllerName)
        {
            var controller = Controllers.FirstOrDefault(x => x.Name == controllerName);
            controller?.ForceReconnectExternalOpcServer();
        }
        #endregion

        #region IOpcClientServiceCF Member

        IGlobalController IOpcClientServiceCF.GlobalController
        {
            get { return this.GlobalController; }
        }

        IExtendedBindingList<IDataSourceContainer> IOpcClientServiceCF.Controllers
        {
            get { return Controllers; }
        }

        IDataItemBase IOpcClientServiceCF.AddNewDataItem(string name, string id, IControllerBase controller)
        {
            return AddNewDataItem(name, id, controller);
        }

        IDataItemBase IOpcClientServiceCF.AddNewDataItem<T>(string name, string id, IControllerBase controller)
        {
            return AddNewDataItem<T>(name, id, controller);
        }

        IDataItemBase IOpcClientServiceCF.AddNewDataItem(Type itemType, string name, string id, IControllerBase controller)
        {
            return AddNewDataItem(itemType, name, id, controller);
        }

        IDataItemBase IOpcClientServiceCF.AddNewDataItem(IGlobalDataItem globalDataItem, string id, string controllerName)
        {
            return AddNewDataItem(globalDataItem, id, controllerName);
        }


        IDataItemBase IOpcClientServiceCF.AddNewDataItem(string name, string id, IControllerBase controller, bool logToAuditTrail, double offset, double gain, Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE beDataType, short size)
        {
            return AddNewDataItem(name, id, controller, logToAuditTrail, offset, gain, beDataType, size);
        }

        SortedList<string, ControllerRunTimeSetting> IOpcClientServiceCF.LoadControllerRunTimeSettings(string folderPath)
        {
            return LoadControllerRunTimeSettings(folderPath);
        }

        /// <summary>
        /// Interface callers always write to the primary settings file, never the backup.
        /// </summary>
        void IOpcClientServiceCF.SaveControllerRunTimeSettings(SortedList<string, ControllerRunTimeSetting> controllerRunTimeSettings, string folderPath)
        {
            SaveControllerRunTimeSettings(controllerRunTimeSettings, folderPath, ConfigFileName);
        }

        IBasicTag IOpcClientServiceCF.FindTag(string name)
        {
            return FindTag(name);
        }

        IEnumerable<string> IOpcClientServiceCF.GetTagNames(bool includeInstances)
        {
            return GetTagNames(includeInstances);
        }

        event EventHandler IOpcClientServiceCF.ControllersInitialized
        {
            add { ControllersInitialized += value; }
            remove { ControllersInitialized -= value; }
        }

        event EventHandler IOpcClientServiceCF.RunTimeDriverSettingsClosed
        {
            add { RunTimeDriverSettingsClosed += value; }
            remove { RunTimeDriverSettingsClosed -= value; }
        }

        /// <inheritdoc />
        bool IOpcClientServiceCF.ShowRunTimeDriverSettings(string cmdLine, IntPtr mainWindowHandle)
        {
            // Passing no callback means an unsupported dialog is rejected and false returned.
            return ShowRunTimeDriverSettings(cmdLine, mainWindowHandle, null);
        }

        /// <inheritdoc />
        bool IOpcClientServiceCF.ShowRunTimeDriverSettings(string cmdLine, IntPtr mainWindowHandle, Func<bool> showWithoutDiscover)
        {
            return ShowRunTimeDriverSettings(cmdLine, mainWindowHandle, showWithoutDiscover);
        }

        void IOpcClientServiceCF.SetExternalOpcTimeoutCounter(string controllerName, uint count)
        {
            SetExternalOpcTimeoutCounter(controllerName, count);
        }

        void IOpcClientServiceCF.ForceReconnectExternalOpcServer(string controllerName)
        {
            ForceReconnectExternalOpcServer(controllerName);
        }

        int IOpcClientServiceCF.GetDriverNumber()
        {
            return GetDriverNumber();
        }

        /// <inheritdoc />
        void IOpcClientServiceCF.ConnectDataItems(string dataSourceContainerName, IEnumerable<IDataItem> dataItems)
        {
            // Builds a lookup holding only the given container and items, so tags connect against
            // just those items, whatever the container's IsActive state.
            ConnectDataItems(GetDataItemsByControllerNameAndItemNameLookup(dataSourceContainerName, dataItems));
        }

        /// <inheritdoc />
        void IOpcClientServiceCF.DisconnectDataItems(string dataSourceContainerName, IEnumerable<IDataItem> dataItems)
        {
            DisconnectDataItems(GetDataItemsByControllerNameAndItemNameLookup(dataSourceContainerName, dataItems));
        }

        /// <summary>
        /// Same shape as GetDataItemsByControllerNameAndItemName, but for one name; duplicate item
        /// names make ToDictionary throw.
        /// </summary>
        private Dictionary<string, IDictionary<string, IDataItem>> GetDataItemsByControllerNameAndItemNameLookup(string name, IEnumerable<IDataItem> dataItems)
        {
            return new Dictionary<string, IDictionary<string, IDataItem>>
            {
                { name, dataItems.ToDictionary(di => di.Name)}
            };
        }
        #endregion
    }
}
