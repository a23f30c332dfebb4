/*
 * The class is a root component that owns the global tags (global data items, structured tags and
 * lightweight tags), data triggers, poll groups and index registers, and coordinates the
 * controllers held by the OPC client service. Outside design mode the constructor loads the stored
 * controller runtime settings and watches the service's controller list. Each controller added
 * later gets its stored settings and has its server info events forwarded. Runtime start runs
 * Init, which sets up triggers and index registers, then Run, which creates non-volatile storage
 * and starts every basic tag inside one batch activation across all controllers. GetDataItems
 * filters the tag collections by TagsPredicate flags and backs most tag queries. Settings are
 * written back when a controller changes at runtime, or rebuilt from the controllers on Save in
 * design mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.DataSource;
using Core.Api.GlobalReference;
using Core.Api.Lifecycle;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Attributes;
using log4net;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Features;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.OpcClient;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Tools.OpcClient.LookupIndex;
using Peldevio.ApplicationFramework.Tools.StructuredType.Model;

namespace Peldevio.ApplicationFramework.Tools.OpcClient;

[DesignerMetadata(typeof(Component), typeof(GlobalController), AllowMultiple = false, Deletable = false,
    LoadOnStartup = true, Scriptable = true)]
[PeldevioDesigner("Peldevio.ApplicationFramework.Tools.OpcClient.GlobalControllerRootDesigner, ToolsIde",
    "System.ComponentModel.Design.IRootDesigner, System, Version=*.*.*.*, Culture=neutral, PublicKeyToken=b77a5c561934e089")]
[DesignerPresentation("Functions", "GlobalControllerFunctionDisplayName",
    "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/Control_32x32.png",
    "pack://application:,,,/ResourcesIde;component/Images/Designers/ControlNew_32x32.png", "\uEC7F")]
[PeldevioDesignerSerializer(
    "Peldevio.ApplicationFramework.Tools.StructuredTag.CodeDOM.GlobalControllerCodeTypeSerializer, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
    "System.ComponentModel.Design.Serialization.TypeCodeDomSerializer, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
[DependentUpon(typeof(StructuredTypeRootComponent))]
[NotRenamable]
[DesignerRuntimeInstantiation(true, true, "Tags", null)]
[ForceGenerateCodeOnBuild]
public class GlobalController : ControllerBase, IGlobalController, ISupportInitialize, IRootComponentPathLookupIndexProvider
{
    /// <summary>
    /// Used only to log a failed batch-activation start in StartTags.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(typeof(GlobalController));

    private GlobalDataItems? _items;
    private OwnedList<ITag>? _StructuredTags;
    private IOwnedList<LightweightTag>? _LightweightTags;
    private DataTriggers? _triggers;
    private PollGroups? _pollGroups;
    private IOpcClientServiceCF? _opcClientService;
    private IDataItemCountingService? _countingService;
    private INonVolatileService? _nonVolatileService;
    /// <summary>
    /// Per-controller runtime settings keyed by controller name. Load fills it,
    /// GetConfigurationDataDesigner rebuilds it in design mode, and GetConfigurationData updates
    /// IsActive at runtime. It starts empty so name lookups before any load simply find nothing.
    /// </summary>
    private SortedList<string, ControllerRunTimeSetting> _configurationData = [];

    private string? _sourcePath;
    private bool _savedWhenControllerListEmpty;
    private readonly IndexRegisters _indexRegisters;
    /// <summary>
    /// Caches the non-volatile query itself, not its results. Because the query is built from lazy
    /// OfType, Concat and Where calls, later enumerations see items added to GlobalDataItems or
    /// LightweightTags afterwards.
    /// </summary>
    private IEnumerable<IGlobalDataItem>? _items111;

    public GlobalController()
    {
        // Created before Load and the event subscription, so IndexRegisters is set for the whole
        // life of the object.
        _indexRegisters = new IndexRegisters(this);
        // In design mode nothing is loaded here; the settings are instead rebuilt from the live
        // controllers when Save runs.
        if (!PeldevioDesignerProperties.IsInDesignMode)
            Load(Common.Utilities.PeldevioApplication.DriverSettingsLocalAppDataFolder, string.Empty);
        // This is the first use of OpcClientService, so the required service is resolved here. The
        // handler is removed again in Dispose.
        OpcClientService.Controllers.ListChanged += OnControllersListChanged;
    }

    /// <summary>
    /// Resolved once and cached. It uses GetService, unlike the two optional services below, which
    /// use GetServiceSafe and may stay null.
    /// </summary>
    private IOpcClientServiceCF OpcClientService =>
        _opcClientService ??= ServiceContainerCF.GetService<IOpcClientServiceCF>();

    private IDataItemCountingService? DataItemCountingService =>
        _countingService ??= ServiceContainerCF.GetServiceSafe<IDataItemCountingService>();

    private INonVolatileService? NonVolatileService =>
        _nonVolatileService ??= ServiceContainerCF.GetServiceSafe<INonVolatileService>();

    [PeldevioReadOnly(true)]
    public override string Name
    {
        get => base.Name;
        set => base.Name = value;
    }

    #region Designer properties

    [PeldevioBrowsable(false), PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public IndexRegisters IndexRegisters => _indexRegisters;

    [PeldevioBrowsable(false), PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public GlobalDataItems GlobalDataItems
    {
        get
        {
            // The handler is attached only when the list is created, so it is attached exactly
            // once. Every change to the list is then reported as a GlobalDataItems property
            // change.
            if (_items is null)
            {
                _items = new GlobalDataItems(this);
                _items.ListChanged += OnItemsListChanged;
            }
            return _items;
        }
    }

    [PeldevioBrowsable(false), PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public OwnedList<ITag> GlobalStructuredTags
    {
        get
        {
            // Same pattern as GlobalDataItems: list changes are surfaced as a GlobalStructuredTags
            // property change.
            if (_StructuredTags is null)
            {
                _StructuredTags = new StructuredDataItemsBase(this);
                _StructuredTags.ListChanged += OnStructuredTagsListChanged;
            }
            return _StructuredTags;
        }
    }

    /// <summary>
    /// Unlike the other collections, this list has no change notification attached.
    /// </summary>
    protected IOwnedList<LightweightTag> LightweightTags =>
        _LightweightTags ?? (_LightweightTags = new OwnedList<LightweightTag>(this));

    [PeldevioBrowsable(false), PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public DataTriggers Triggers
    {
        get
        {
            if (_triggers is not null)
                return _triggers;
            // _triggers must be assigned before InitTriggers runs, because InitTriggers subscribes
            // through _triggers?. and would otherwise subscribe nothing.
            _triggers = new DataTriggers(this);
            InitTriggers();
            return _triggers;
        }
    }

    [PeldevioBrowsable(false), PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public PollGroups PollGroups => _pollGroups ??= new PollGroups(this);

    #endregion

    protected override void BatchActivationStart()
    {
        foreach (IControllerBase controller in OpcClientService.Controllers)
            controller.BatchActivationStart();
    }

    /// <summary>
    /// Collects one transaction ID per controller, keyed by name. Dictionary.Add throws
    /// ArgumentException if two controllers share a name.
    /// </summary>
    protected virtual IDictionary<string, uint> BatchActivationCommitTransactions()
    {
        IDictionary<string, uint> transactionIDs = new Dictionary<string, uint>();
        foreach (IControllerBase controller in OpcClientService.Controllers)
            transactionIDs.Add(controller.Name, controller.BatchActivationCommit());
        return transactionIDs;
    }

    /// <summary>
    /// Commits every controller but discards their transaction IDs and always returns 0. Callers
    /// that need the IDs use BatchActivationCommitTransactions.
    /// </summary>
    protected override uint BatchActivationCommit()
    {
        foreach (IControllerBase controller in OpcClientService.Controllers)
            controller.BatchActivationCommit();
        return 0;
    }

    /// <summary>
    /// Only controllers that have an entry are aborted. For example, with {"PLC1": 5} and
    /// controllers PLC1 and PLC2, only PLC1.BatchActivationAbort(5) is called.
    /// </summary>
    protected virtual void BatchActivationAbortTransactions(IDictionary<string, uint>? transactionIDs)
    {
        foreach (IControllerBase controller in OpcClientService.Controllers)
        {
            // Comparing with true skips the controller both when the dictionary is null (the
            // result is null) and when the name is missing (the result is false).
            if (transactionIDs?.TryGetValue(controller.Name, out uint transactionID) != true)
                continue;
            controller.BatchActivationAbort(transactionID);
        }
    }

    private void SetNonVolatileDataItemsValueChangedEvent(EventHandler<ValueChangedEventArgs>? handler)
    {
        // Items that do not implement IValue are skipped silently.
        foreach (IValue nonVolatileItem in NonVolatileItems.OfType<IValue>())
            nonVolatileItem.ValueChange += handler;
    }

    private IEnumerable<IGlobalDataItem> NonVolatileItems => _items111 ??= GetGlobalDataItems().Where(item =>
        item.NonVolatile);

    /// <summary>
    /// The global controller has no abort of its own and always throws. Aborts go to the individual
    /// controllers through BatchActivationAbortTransactions.
    /// </summary>
    protected override void BatchActivationAbort(uint transactionID) =>
        throw new Exception(nameof(BatchActivationAbort));

    protected override void AddDataItem(IDataItemBase dataItem)
    {
        // Only IGlobalDataItem instances can be added or removed; any other item throws
        // ArgumentException.
        if (dataItem is not IGlobalDataItem lightweihtTag)
            throw new ArgumentException(@"IGlobalDataItem expected.");
        GlobalDataItems.Add(lightweihtTag);
    }

    protected override void RemoveDataItem(IDataItemBase dataItem)
    {
        if (dataItem is not IGlobalDataItem lightweihtTag)
            throw new ArgumentException(@"IGlobalDataItem expected.");
        GlobalDataItems.Remove(lightweihtTag);
    }

    private void InitTriggers()
    {
        _triggers?.ListChanged += OnDataSourceListChanged;
    }

    private void UnInitTriggers()
    {
        if (_triggers is not null)
            _triggers.ListChanged -= OnDataSourceListChanged;
    }

    private void OnDataSourceListChanged(object? sender, ListChangedEventArgs e)
    {
        FirePropertyChanged(nameof(Triggers));
    }

    private void OnControllersListChanged(object? sender, ListChangedEventArgs e)
    {
        // Reads the new controller at NewIndex. In design mode only its property changes are
        // forwarded. At runtime its server info is forwarded and its stored settings are applied.
        if (e.ListChangedType == ListChangedType.ItemAdded)
        {
            IDataSourceContainer controller = OpcClientService.Controllers[e.NewIndex];
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                if (controller is INotifyPropertyChanged notifyPropertyChanged)
                    notifyPropertyChanged.PropertyChanged += controller_PropertyChanged;
            }
            else
            {
                controller.ServerInfo += Controller_OnServerInfoEvent;
                DataSourceAdded(controller);
            }
        }

        // At runtime any controller change copies the IsActive flags into the settings and saves
        // them at once to the driver settings folder.
        if (e.ListChangedType == ListChangedType.ItemChanged && !PeldevioDesignerProperties.IsInDesignMode)
        {
            GetConfigurationData();
            OpcClientService.SaveControllerRunTimeSettings(_configurationData,
                Common.Utilities.PeldevioApplication.DriverSettingsLocalAppDataFolder);
        }
    }

    private void Controller_OnServerInfoEvent(object? sender, ServerInfoArgs e)
    {
        FireServerInfo(sender, e.InfoType, e.ErrorId, e.Message);
    }


    private void controller_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        FirePropertyChanged(e.PropertyName);
    }

    private void OnItemsListChanged(object? sender, ListChangedEventArgs e)
    {
        FirePropertyChanged(nameof(GlobalDataItems));
    }

    private void OnStructuredTagsListChanged(object? sender, ListChangedEventArgs e)
    {
        FirePropertyChanged(nameof(GlobalStructuredTags));
    }

    #region ISupportInitialize Members

    protected override void Init()
    {
        // Triggers and index registers are initialized before base.Init runs.
        InitTriggersTags();
        InitIndexRegistersTags();
        base.Init();
    }

    protected override void Run()
    {
        // Storage is created only if at least one non-volatile item exists. The null-forgiving
        // operator relies on the service being registered whenever such items exist.
        if (NonVolatileItems.Any())
            NonVolatileService!.CreateStorage();
        StartTags();
        base.Run();
    }

    private void StartTags()
    {
        // A failed batch start is logged and swallowed so the tags still run. Exceptions from tag
        // Run calls or from the final commit are not caught and leave Run.
        try
        {
            BatchActivationStart();
        }
        catch (Exception ex)
        {
            Log.Error("Error while starting tags.", ex);
        }

        // Each basic tag is cast to IStartup; a tag without it throws InvalidCastException.
        foreach (IBasicTag tag in GetBasicTags())
            ((IStartup) tag).Run();
        BatchActivationCommit();
    }

    private void InitTriggersTags()
    {
        foreach (IDataTrigger dataTrigger in Triggers)
        {
            ((IStartup)dataTrigger).Init();
        }
    }

    private void InitIndexRegistersTags()
    {
        foreach (IndexRegister indexRegister in IndexRegisters)
        {
            ((IStartup)indexRegister).Init();
        }
    }

    #endregion

    #region Load/Save

    private void ReadConfigurationFile(string path)
    {
        // Records the source path, replaces the settings with the loaded ones, and notes whether
        // the loaded list was empty.
        _sourcePath = path;
        _configurationData = OpcClientService.LoadControllerRunTimeSettings(path);
        _savedWhenControllerListEmpty = _configurationData.Count == 0;
    }

    private void SaveConfigurationFile(string? path)
    {
        // Outside design mode the rebuild returns at once, so the settings loaded and updated at
        // runtime are saved unchanged.
        GetConfigurationDataDesigner();
        OpcClientService.SaveControllerRunTimeSettings(_configurationData, path);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            OpcClientService.Controllers.ListChanged -= OnControllersListChanged;
            UnInitTriggers();
            if (_items is IDisposable disposable)
                disposable.Dispose();
            // Removes every item the counting service currently reports as connected, not only
            // this controller's items.
            DataItemCountingService?.RemoveConnectedDataItems(DataItemCountingService.ConnectedDataItems);
            IndexRegisters?.Dispose();
        }

        base.Dispose(disposing);
    }

    protected override void Load(string sourcePath, string fileName)
    {
        ReadConfigurationFile(sourcePath);
    }

    protected override void Save(string? destinationPath, string fileName)
    {
        SaveConfigurationFile(destinationPath);
    }

    /// <summary>
    /// The only build file is the OPC client configuration file in the source folder.
    /// </summary>
    protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget) =>
        [Path.Combine(sourcePath, OpcClientServiceCF.ConfigFileName)];

    #endregion

    #region Private Functions

    private void DataSourceAdded(IDataSourceContainer container)
    {
        // A controller with no stored entry keeps its own settings. Stored Driver and
        // DataSourceType values are not applied.
        if (!_configurationData.TryGetValue(container.Name, out ControllerRunTimeSetting? item))
            return;
        container.IsActive = item.IsActive;
        container.Node = item.Node;
        container.ServerName = item.ServerName;
        container.Url = item.Url;
    }

    private void GetConfigurationDataDesigner()
    {
        if (!PeldevioDesignerProperties.IsInDesignMode) return;
        // The settings are rebuilt from scratch, with null strings stored as empty. Duplicate
        // controller names make Add throw.
        _configurationData.Clear();
        foreach (IDataSourceContainer container in OpcClientService.Controllers)
        {
            _configurationData.Add(container.Name,
                new ControllerRunTimeSetting
                {
                    IsActive = container.IsActive,
                    Node = container.Node ?? string.Empty,
                    ServerName = container.ServerName ?? string.Empty,
                    Driver = container.Driver ?? string.Empty,
                    Url = container.Url ?? string.Empty,
                    DataSourceType = container.DataSourceType
                });
        }
    }

    /// <summary>
    /// Updates _configurationData with values from the current DataSource.
    /// </summary>
    private void GetConfigurationData()
    {
        // Only IsActive is updated, and only for controllers that already have an entry; new
        // controllers are not added to the settings here.
        foreach (IDataSourceContainer container in OpcClientService.Controllers)
        {
            foreach (KeyValuePair<string, ControllerRunTimeSetting> item in _configurationData)
            {
                if (!item.Key.Equals(container.Name))
                    continue;
                item.Value.IsActive = container.IsActive;
                break;
            }
        }
    }

    protected virtual void EndInit()
    {
        // In design mode no runtime lifecycle calls Init, so it is called here to set up the
        // triggers and index registers.
        if (PeldevioDesignerProperties.IsInDesignMode)
            Init();
        foreach (ITag item in GlobalStructuredTags)
            item.Controller = this;
        // The sequence includes structured member tags. Each item is cast to GlobalDataItem, so
        // any other IGlobalDataItem implementation throws InvalidCastException.
        foreach (GlobalDataItem item in GetGlobalDataItems())
        {
            item.SetController(this);
            item.InitTrigger();
            item.InitPollGroup();
        }
    }

    #endregion

    [Peldevio.ApplicationFramework.Interfaces.Action(Name = "ChangeActiveControllers",
        ActionName = "Change Active Controllers", GroupName = "SettingsActionGroup",
        Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/Controllers_active.png",
        FeatureType = typeof(IChangeActiveControllersActionFeature),
        KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.NotSupported,
        HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.NotSupported)]
    public void SetActiveControllers()
    {
        // When called off the UI thread, the method re-enters itself synchronously on that thread,
        // and the dialog is shown from there.
        if (Common.Utilities.PeldevioApplication.InvokeRequired)
        {
            Common.Utilities.PeldevioApplication.InvokeSynchronized(SetActiveControllers);
        }
        else
        {
            Peldevio.ApplicationFramework.Controls.OpcClient.ActiveControllersDialog dialog = new();
            dialog.ShowDialog();
        }
    }

    [Peldevio.ApplicationFramework.Interfaces.Action(Name = "ClearNonVolatileValues",
        ActionName = "Clear Non Volatile Values",
        Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ClearDatabase.png",
        GroupName = "TagActionGroup",
        FeatureType = typeof(Features.ClearNonVolatileValuesFeature),
        KeyPanelIsSupported = Peldevio.ApplicationFramework.Interfaces.KeyPanelSupport.NotSupported,
        HeadlessIsSupported = Peldevio.ApplicationFramework.Interfaces.HeadlessSupport.Supported)]
    public void ClearNonVolatileValues()
    {
        if (Common.Utilities.PeldevioApplication.InvokeRequired)
        {
            Common.Utilities.PeldevioApplication.InvokeSynchronized(ClearNonVolatileValues);
        }
        else
        {
            // Does nothing when no non-volatile service is registered.
            if (NonVolatileService != null)
                NonVolatileService.DeleteAllValues();
        }
    }

    /// <summary>
    /// The member-tags flag replaces top-level structured tags with their flattened members. The
    /// result is basic and lightweight tags plus structured members.
    /// </summary>
    private IEnumerable<IGlobalDataItem> GetGlobalDataItems() => GetDataItems<IGlobalDataItem>(
        TagsPredicate.TagsOfTypeBasic | TagsPredicate.TagsOfTypeStructured | TagsPredicate.StructuredTagMemberTags);

    /// <summary>
    /// Same selection as GetGlobalDataItems, narrowed to IBasicTag.
    /// </summary>
    private IEnumerable<IBasicTag> GetBasicTags() => GetDataItems<IBasicTag>(
        TagsPredicate.TagsOfTypeBasic | TagsPredicate.TagsOfTypeStructured | TagsPredicate.StructuredTagMemberTags);

    private IEnumerable<T> GetStructuredMemberTags<T>() => ServiceContainerCF.GetService<ITagTraverser>()
        .GetFlattenedDataItems(GlobalStructuredTags).OfType<T>();

    /// <summary>
    /// Builds a lazy query. For example,
    /// TagsOfTypeBasic|TagsOfTypeStructured|StructuredTagMemberTags yields GlobalDataItems and
    /// LightweightTags plus flattened structured members. SystemTags alone yields the basic
    /// collections narrowed to SystemDataItem.
    /// </summary>
    private IEnumerable<T> GetDataItems<T>(TagsPredicate predicate) where T : ITag
    {
        IEnumerable<T> tags = [];
        // SystemTags also pulls in the basic collections, because system items are found there.
        if (predicate.IsOfFlag(TagsPredicate.TagsOfTypeBasic) || predicate.IsOfFlag(TagsPredicate.SystemTags))
            tags = GlobalDataItems.OfType<T>().Concat(LightweightTags.OfType<T>());
        if (predicate.IsOfFlag(TagsPredicate.TagsOfTypeStructured))
        {
            if (predicate.IsOfFlag(TagsPredicate.StructuredTagMemberTags))
                tags = tags.Concat(GetStructuredMemberTags<T>());
            else
                tags = tags.Concat(GlobalStructuredTags.OfType<T>());
        }

        if (predicate.IsOfFlag(TagsPredicate.SystemTags))
            tags = tags.Where(t => t is SystemDataItem);

        if (predicate.IsOfFlag(TagsPredicate.NonSystemTags))
            tags = tags.Where(t => t is not SystemDataItem);
        if (predicate.IsOfFlag(TagsPredicate.ArrayTagsOnly))
            tags = tags.Where(t => ArrayBasedOnly(t));
        if (predicate.IsOfFlag(TagsPredicate.StandardTagsOnly))
            tags = tags.Where(t => !ArrayBasedOnly(t));

        return tags;
    }

    private static bool ArrayBasedOnly<T>(T tag)
    {
        // A tag counts as an array only if it is an IGlobalDataItem with ArraySize above 1.
        // ArraySize 1 and any other tag type count as standard.
        if (tag is not IGlobalDataItem item)
            return false;
        return item.ArraySize > 1;
    }

    /// <summary>
    /// Builds a new snapshot on each call, covering basic and lightweight tags only, with no
    /// structured tags.
    /// </summary>
    ReadOnlyCollection<IDataItemBase> IControllerBase.DataItemBases => 
        new ( GetDataItems<IGlobalDataItem>( TagsPredicate.TagsOfTypeBasic ).OfType<IDataItemBase>().ToList() );

    BindingList<IDataTrigger> IGlobalController.Triggers => Triggers;

    BindingList<IPollGroup> IGlobalController.PollGroups => PollGroups;

    IDictionary<string, uint> IGlobalController.BatchActivationCommitTransactions() =>
        BatchActivationCommitTransactions();

    void IGlobalController.BatchActivationAbortTransactions(IDictionary<string, uint>? transactionIDs) =>
        BatchActivationAbortTransactions(transactionIDs);

    void IGlobalController.SetValueChangedEventOnNonVolatileDataItems(EventHandler<ValueChangedEventArgs> handler) =>
        SetNonVolatileDataItemsValueChangedEvent(handler);

    /// <summary>
    /// Matches system tags by SystemTagInfoName against the given info's Name and returns them as
    /// an array.
    /// </summary>
    ISystemDataItem[] IGlobalController.GetSystemTags(ISystemTagInfo systemTag) => GetDataItems<ISystemDataItem>(TagsPredicate.SystemTags)
        .Where(di => di.SystemTagInfoName == systemTag.Name).ToArray();

    IOwnedList<ITag> IGlobalController.GlobalStructuredTags => GlobalStructuredTags;

    IEnumerable<IGlobalDataItem> IGlobalController.NonVolatileDataItems => NonVolatileItems;

    /// <summary>
    /// Nothing is prepared here; all the work happens in EndInit.
    /// </summary>
    void ISupportInitialize.BeginInit()
    {
    }

    void ISupportInitialize.EndInit() => EndInit();

    [DebuggerStepThrough]
    IEnumerable<T> IGlobalController.GetAllTags<T>(TagsPredicate predicate) => GetDataItems<T>(predicate);

    /// <summary>
    /// The root argument is ignored, and a new index is built on every call.
    /// </summary>
    IPathLookupIndex? IRootComponentPathLookupIndexProvider.Provide(string root, IPathLookupIndex parentIndex)
    {
        return new TagPathLookupIndex(this, parentIndex);
    }
}
