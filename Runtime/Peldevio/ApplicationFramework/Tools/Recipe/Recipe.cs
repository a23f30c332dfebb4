/*
 * Manages a recipe table: a set of named recipes (the FieldNames), each holding one value per
 * recipe item (the columns), which are kept in storage and moved to or from connected tags. In
 * design mode the values live in the recipe items as runtime data and are exposed as a cached
 * DataTable. Edits to the item list, the names or the column types raise SchemaVersion or
 * DataVersion, and saving the project serializes the values with protobuf into a file named after
 * the table. At runtime IStartup.Run compares the stored version record with these versions and,
 * when the table is new or out of date, rewrites the stored recipes in batches. Load, Save and
 * Delete pick a recipe by name or through a dialog and move values between storage and tags with
 * batch reads and writes, while Import and Export go through the database import/export service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Lifecycle;
using Core.Api.Platform;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Component.Api.CodeGeneration;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Controls.Api.Designer;
using ProtoBuf;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;
using WhereExpression = Peldevio.ApplicationFramework.Storage.Query.WhereExpression;
using StorageTableVersion = Peldevio.ApplicationFramework.Tools.Storage.SystemTable.StorageTableVersion;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    /// <summary>
    /// ISupportInitialize brackets the designer's loading so the list-change handlers stay detached
    /// while properties are restored, and IStartup drives the storage refresh when the application
    /// starts.
    /// </summary>
    [DependentUpon(typeof(GlobalController))]
    [DesignerPresentation(
        "RecipeGroupDisplayName",
        "RecipeFunctionDisplayName",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/Recipe_32x32.png",
        "pack://application:,,,/ResourcesIde;component/Images/Designers/RecipeNew_32x32.png",
        "\uE7E3",
        null,
        null,
        null,
        null)]
    [DesignerMetadata(typeof(Component), typeof(Recipe), AllowMultiple = true, Deletable = true, LoadOnStartup = false, Scriptable = false, SupportsHeadless = false)]
    [PeldevioDesigner("Peldevio.ApplicationFramework.Tools.Recipe.RecipeRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
    [CustomTypeCodeDomSerializerOptions(true)]
    [DesignerRuntimeInstantiation(true,true)]
    public class Recipe :
        DesignerItemBase,
        IRecipe,
        ISupportInitialize,
        IImportDesignerTags,
        IStartup
    {
        #region Constants
        /// <summary>
        /// Name of the storage column that holds each recipe's name; it is the same text the
        /// queries in _SelectRecipeField and _GetFieldNames filter and project on.
        /// </summary>
        public const string FieldNameColumnName = "FieldName";
        public const string ImportName = "Import";
        /// <summary>
        /// Records go to storage in batches, and a batch is flushed once it holds more than this
        /// many items, so each full batch carries 21 records.
        /// </summary>
        private const int _TransactionSize = 20;
        /// <summary>
        /// A single double-quote character, used to strip surrounding quotes from imported string
        /// values.
        /// </summary>
        private const string _DQ = "\"";
        #endregion

        #region dependency injection services
        /// <summary>
        /// Each service is reached through its Value property at the point of use rather than in
        /// the constructor.
        /// </summary>
        private readonly ILazy<Peldevio.ApplicationFramework.Interfaces.Storage.IStorageCacheService> _storageCacheService;
        private readonly ILazy<Peldevio.ApplicationFramework.Interfaces.IBrandService> _brandService;
        private readonly ILazy<Peldevio.ApplicationFramework.Interfaces.IOPCClientStatusService> _opcClientStatusService;
        private readonly ILazy<Peldevio.ApplicationFramework.Interfaces.IMessageBoxServiceCF> _messageBoxServiceCF;
        private readonly ILazy<Peldevio.ApplicationFramework.Interfaces.IBatchService> _batchService;
        #endregion

        #region dependency injection properties


        /// <summary>
        /// Backing field for RecipeService; it is filled from the service container on the first
        /// get unless a value was set.
        /// </summary>
        private Peldevio.ApplicationFramework.Interfaces.IRecipeServiceCF recipeService;
        #endregion

        #region Members
        /// <summary>
        /// One log4net logger shared by all recipe instances.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(Recipe));

        /// <summary>
        /// Handlers of IRecipe.LoadedRecipe, invoked by FireLoadRecipeEvent after a successful
        /// load.
        /// </summary>
        private System.EventHandler<LoadedRecipeEventArgs> _loadedRecipeHandler;

        /// <summary>
        /// Created on first use by ImportNotificationLogic and OfflineNotificationLogic; the first
        /// shows import progress, the second the offline-editing state.
        /// </summary>
        private Peldevio.ApplicationFramework.Common.Utilities.NotificationLogic importNotificationLogic;
        private Peldevio.ApplicationFramework.Common.Utilities.NotificationLogic offlineNotificationLogic;

        /// <summary>
        /// Cache for the DataTable property; it is set to null whenever items are added, removed or
        /// renamed, so the next read rebuilds it from RecipeItems and FieldNames.
        /// </summary>
        private DataTable _recipeDataTable;
        /// <summary>
        /// Recipe names in display order; created empty on the first FieldNames get.
        /// </summary>
        private BindingList<string> _fieldNames;
        /// <summary>
        /// Publishes the name of the last loaded recipe to a system tag.
        /// </summary>
        private readonly LatestLoadedRecipeNameSystemTag _latestLoadedRecipeNameSystemTag;
        /// <summary>
        /// In design mode its ListChanged event is forwarded straight to the base list-change
        /// handling.
        /// </summary>
        private readonly RecipeFields _recipeFields;
        private readonly RecipeItems _recipeItems;

        /// <summary>
        /// Storage table name; it is empty until first set, and changing it afterwards also renames
        /// the storage table at runtime.
        /// </summary>
        private string _tableName;
        private string _loadedRecipeField;
        /// <summary>
        /// Nesting depth of ISupportInitialize begin and end calls; the designer handlers are
        /// detached while it is above zero.
        /// </summary>
        private int _renameCounter;
        /// <summary>
        /// Design-time versions that go into the table's version record; at startup a differing
        /// DataVersion under the same schema clears the stored records.
        /// </summary>
        private long _schemaVersion;
        private long _dataVersion;
        private IStorage _storage;
        /// <summary>
        /// Cache for the recipeField property, disposed in Dispose.
        /// </summary>
        private RecipeField _recipeTable;
        /// <summary>
        /// Container created in InitializeComponent; its presence gates the cleanup in Dispose.
        /// </summary>
        private IContainer components;
        #endregion

        #region Constructors
        /// <summary>
        /// Parameterless constructor for designer and runtime instantiation; it resolves every
        /// dependency from the service container.
        /// </summary>
        public Recipe()
            : this(
                ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.Storage.IStorageCacheService>(),
                ServiceContainerCF.GetServiceLazy<ISystemTagServiceCF>(),
                ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IOPCClientStatusService>(),
                ServiceContainerCF.GetServiceLazy<Peldevio.ApplicationFramework.Interfaces.IBrandService>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceCF>(),
                ServiceContainerCF.GetServiceLazy<IBatchService>())
        {
        }

        /// <summary>
        /// Order matters: the item and field collections must exist before EnableDynamicColumnNames
        /// subscribes to their events, and InitSchemaVersion then starts both versions at 1.
        /// </summary>
        public Recipe(
            ILazy<Peldevio.ApplicationFramework.Interfaces.Storage.IStorageCacheService> storageCacheService,
            ILazy<ISystemTagServiceCF> systemTagService,
            ILazy<Peldevio.ApplicationFramework.Interfaces.IOPCClientStatusService> opcClientStatusService,
            ILazy<Peldevio.ApplicationFramework.Interfaces.IBrandService> brandService,
            ILazy<IMessageBoxServiceCF> messageBoxServiceCF,
            ILazy<IBatchService> batchService)
        {
            this._storageCacheService = storageCacheService;
            this._opcClientStatusService = opcClientStatusService;
            this._brandService = brandService;
            this._messageBoxServiceCF = messageBoxServiceCF;
            this._batchService = batchService;
            // The system tag service is only needed by this helper, so it is not kept in a field.
            this._latestLoadedRecipeNameSystemTag = new LatestLoadedRecipeNameSystemTag(systemTagService);
            this.InitializeComponent();
            this._recipeItems = new RecipeItems(this);
            this._recipeFields = new RecipeFields();
            this.EnableDynamicColumnNames();
            this.InitSchemaVersion();
        }
        #endregion

        /// <summary>
        /// Code page used by the export overloads that take no encoding argument.
        /// </summary>
        private readonly int _encodingCodePage = EncodingConstants.DefaultEncodingCodePage;

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        #region Query

        /// <summary>
        /// Attaches the handlers that keep the cached DataTable and the version counters in step
        /// with designer edits. Outside design mode nothing is attached, so list changes at runtime
        /// never bump the versions.
        /// </summary>
        private void EnableDynamicColumnNames()
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
                return;

            this.RecipeItems.ListChanged += OnListChanged;
            this.RecipeItems.ItemRemoving += this.RecipeItemRemoved;
            this.FieldNames.ListChanged += this.FieldNames_ListChanged;
            this.PropertyChanged += Recipe_PropertyChanged;
            this._recipeFields.ListChanged += this.DynamicColumnsChanged;
        }

        /// <summary>
        /// Mirror of EnableDynamicColumnNames that detaches the same five handlers; it is called
        /// while ISupportInitialize is in progress.
        /// </summary>
        private void DisableDynamicColumnNames()
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
                return;

            this.RecipeItems.ListChanged -= OnListChanged;
            this._recipeFields.ListChanged -= this.DynamicColumnsChanged;
            this.RecipeItems.ItemRemoving -= this.RecipeItemRemoved;
            this.PropertyChanged -= Recipe_PropertyChanged;
            this.FieldNames.ListChanged -= this.FieldNames_ListChanged;
        }

        /// <summary>
        /// Field collection changes go to the base handler directly, which skips this class's
        /// OnListChanged override and its schema bump.
        /// </summary>
        private void DynamicColumnsChanged(object sender, ListChangedEventArgs e)
        {
            base.OnListChanged(sender, e);
        }

        /// <summary>
        /// Any add, remove, rename or reset of recipe names counts as a data change.
        /// </summary>
        private void FieldNames_ListChanged(object sender, ListChangedEventArgs e)
        {
            DataVersion++;
        }

        /// <summary>
        /// A change reported as Fields renames the table to the component Name, which at runtime
        /// also renames the storage table.
        /// </summary>
        private void Recipe_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Fields")
                this.TableName = Name;
        }
        #endregion

        #region Properties
        [PeldevioBrowsable(false)] 
        public long SchemaVersion
        {
            get { return this._schemaVersion; }
            set
            {                
                if (this._schemaVersion == value) return;
                this._schemaVersion = value;
                this.FirePropertyChanged("SchemaVersion");
            }
        }
        
        [PeldevioBrowsable(false)] 
        public long DataVersion
        {
            get { return this._dataVersion; }
            set
            {
                if (this._dataVersion == value) return;
                this._dataVersion = value;
                this.FirePropertyChanged("DataVersion");
            }
        }
        
        /// <summary>
        /// Column set for storage: the persistent properties of RecipeField plus one column per
        /// recipe item, named by the item's Name and typed by mapping its data type to a CLR type.
        /// A new list is built on every get.
        /// </summary>
        private IEnumerable<IStorageColumnType> StorageColumnTypes
        {
            get
            {
                var columns = PersistentPropertyInfoHelper.GetStorageColumnTypes(typeof(RecipeField)).ToList();
                columns.AddRange(RecipeItems.Select(x => new StorageColumnType(x.Name, BEDATATYPEConverter.ConvertFromBEDATATYPE(x.DataType))));
                return columns;
            }
        }

        /// <summary>
        /// Serialized as content so the designer writes out each contained item.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public RecipeItems RecipeItems
        {
            get { return this._recipeItems; }
        }

        /// <summary>
        /// Called once from the constructor.
        /// </summary>
        private void InitSchemaVersion()
        {
            this.SchemaVersion = 1;
            this.DataVersion = 1;
        }

        /// <summary>
        /// Outside design mode the versions stay as they are. Example: SchemaVersion 3 and
        /// DataVersion 7 become 4 and 1, so the data version restarts with each new layout.
        /// </summary>
        private void IncreaseSchemaVersion()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                var currentVersion = this.SchemaVersion;
                this.SchemaVersion = currentVersion + 1;
                this.DataVersion = 1;
            }
        }

        /// <summary>
        /// Builds the table once: an ID column holding the recipe name, then one typed column per
        /// ColumnName, then one row per FieldNames entry.
        /// </summary>
        private DataTable DataTable
        {
            get
            {
                if (this._recipeDataTable != null)
                    return this._recipeDataTable;
                this._recipeDataTable = new DontShowInPropertyGridDataTable(this.TableName);
                this._recipeDataTable.Columns.Add("ID");
                foreach (var recipeColumnName in this.ColumnNames)
                {
                    // findRecipeItem matches the column name against the item Name, so each
                    // ColumnName must equal some item's Name or recipeItem is null here.
                    var recipeItem = this.findRecipeItem(recipeColumnName);
                    // The cache is already set but this column is not yet added, so
                    // ChangeColumnDataType takes its no-column branch and converts the column's
                    // stored runtime values to the mapped type, with notifications suppressed.
                    var columnDataType = this.ChangeColumnDataType(recipeColumnName, recipeItem.DataType, true);
                    this._recipeDataTable.Columns.Add(recipeColumnName);
                    this._recipeDataTable.Columns[recipeColumnName].DataType = columnDataType;
                }
                var recipeItems = this.createRecipeItemsDictionary();

                foreach (var fieldName in FieldNames)
                {
                    // The row is attached before its values are copied, and the dictionary built
                    // once above is passed in so it is not rebuilt per row.
                    var row = this._recipeDataTable.NewRow();
                    row["ID"] = fieldName;
                    this._recipeDataTable.Rows.Add(row);
                    this.copyRecipeItemValuesToRow(row, fieldName, recipeItems);
                }

                return this._recipeDataTable;
            }
        }

        /// <summary>
        /// Fills one row from the runtime data each item holds for fieldName. Missing values, and
        /// values the column rejects with InvalidCastException, become the type's default, for
        /// example 0 for an int column or 1980-01-01 for a DateTime column.
        /// </summary>
        private void copyRecipeItemValuesToRow(DataRow row, string fieldName, Dictionary<string, IRecipeItem> recipeItems = null)
        {
            // Without a cached table there are no column types to read, so nothing is copied.
            if (this._recipeDataTable == null)
                return;

            if (recipeItems == null)
                recipeItems = this.createRecipeItemsDictionary();

            foreach (var recipeColumnName in this.ColumnNames)
            {
                var columnDataType = this._recipeDataTable.Columns[recipeColumnName].DataType;
                var columnValue = recipeItems[recipeColumnName].GetRuntimeData(fieldName) ?? this.getDefaultValueForType(columnDataType);

                try
                {
                    row[recipeColumnName] = columnValue;
                }
                catch (InvalidCastException)
                {
                    row[recipeColumnName] = this.getDefaultValueForType(columnDataType);
                }
            }
        }

        /// <summary>
        /// Maps each ColumnName to the item whose Name matches it; a repeated column name makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, IRecipeItem> createRecipeItemsDictionary()
        {
            var recipeItems = new Dictionary<string, IRecipeItem>();

            foreach (var recipeColumnName in this.ColumnNames)
            {
                var recipeItem = this.findRecipeItem(recipeColumnName);
                recipeItems.Add(recipeColumnName, recipeItem);
            }
            return recipeItems;
        }

        /// <summary>
        /// Ordinal, case-sensitive match on Name; returns null when no item matches.
        /// </summary>
        private IRecipeItem findRecipeItem(string targetColumnName)
        {
            return RecipeItems.FirstOrDefault(r => string.CompareOrdinal(targetColumnName, r.Name) == 0);
        }

        /// <summary>
        /// Nothing needs preparing in the IStartup init phase.
        /// </summary>
        private void InitStartup()
        {
        }

        /// <summary>
        /// Called from IStartup.Run at runtime.
        /// </summary>
        private void RunStartup()
        {
            this.InitializeStorage();
        }

        /// <summary>
        /// Rewrites the stored recipes from the design-time data only when EnsureRecipeTable
        /// reports that the stored copy is missing or out of date, then records the current
        /// versions so the next start can skip the work.
        /// </summary>
        private void InitializeStorage()
        {
            if (!this.EnsureRecipeTable())
                return;

            var recipeItems = this.createRecipeItemsDictionary();
            var columnNames = this.ColumnNames;
            this.UpdateStorageRecipeFields(columnNames, recipeItems);
            this.WriteRecipeTableInfo();
        }

        /// <summary>
        /// Returns true when the stored records must be rewritten. A missing table with no recipes
        /// is created empty and nothing is written, while a missing table with recipes returns
        /// true. An existing table whose version record matches both versions is left alone; a
        /// matching schema with a different data version first has every record deleted. A missing
        /// version record or a different schema version returns true without deleting.
        /// </summary>
        private bool EnsureRecipeTable()
        {
            if (!this.storage.Scheme.TableExists(this.TableName))
            {
                if (this.FieldNames.Count != 0)
                    return true;

                // Returning false here also skips WriteRecipeTableInfo, so a freshly created table
                // gets no version record yet.
                this.CreateTable();
                return false;
            }

            var tableInfo = this._GetStorageTableInfo();
            if (tableInfo != null && tableInfo.SchemaVersion == this.SchemaVersion)
            {
                if (tableInfo.DataVersionDesignTime == this.DataVersion)
                    return false;

                this.storage.Query.Delete(this.TableName);
                _log.InfoFormat("Recipe {0}: Deleted all records in table because of different DataVersion.", this.TableName);
            }

            return true;
        }

        /// <summary>
        /// Builds the fallback used for recipes with no design-time value: 0 converted to each
        /// column's data type. Each item is cloned and the clone's UseInternalValue set before its
        /// DataType is read.
        /// </summary>
        private static Dictionary<string, object> CreateDefaultValues(IEnumerable<string> columnNames, IDictionary<string, IRecipeItem> recipeItems)
        {
            var defaultValues = new Dictionary<string, object>();
            foreach (var columnName in columnNames)
            {
                var recipeItem = ((ICloneable)recipeItems[columnName]).Clone() as IRecipeItem;
                recipeItem.UseInternalValue = true;
                var defaultValue = BEDATATYPEConverter.ConvertValueByBEDATATYPE(0, recipeItem.DataType);
                defaultValues.Add(columnName, defaultValue);
            }
            return defaultValues;
        }

        /// <summary>
        /// Loads the serialized design-time values into the items, then writes one RecipeField per
        /// recipe name with a value for every column, batching the writes and showing a splash
        /// message for the duration.
        /// </summary>
        private void UpdateStorageRecipeFields(List<string> columnNames, IDictionary<string, IRecipeItem> recipeItems)
        {
            var defaultValues = CreateDefaultValues(columnNames, recipeItems);
            var splashMessage = string.Format(TextsCF.RecipeUpdatingRuntimeData, this.TableName);
            ServiceContainerCF.GetService<ISplashService>().AddMessage(splashMessage, false);

            // The file named after the table beside the application holds a protobuf array of
            // ProtobufRecipeItem; a missing file makes File.OpenRead throw FileNotFoundException.
            using (Stream recipesDataFile = File.OpenRead(Path.Combine(PeldevioApplication.StartupPath, this.TableName + StringResolver.Resolve("", 60923))))
            {
                // ToDictionary throws if two entries share a RecipeItemName. Items with no entry
                // or no data keep their current runtime data.
                var protobufRecipeItems = Serializer.Deserialize<ProtobufRecipeItem[]>(recipesDataFile).ToDictionary(x => x.RecipeItemName);
                foreach (IRecipeItem recipeItem in this.RecipeItems)
                {
                    ProtobufRecipeItem protobufRecipeItem;
                    if (protobufRecipeItems.TryGetValue(recipeItem.Name, out protobufRecipeItem) && protobufRecipeItem.RecipeDataItems != null)
                        recipeItem.SetRecipeDataItems(protobufRecipeItem.RecipeDataItems, false);
                }
            }
            _log.InfoFormat(StringResolver.Resolve("", 57775), this.TableName);

            // Every write replaces an existing record of the same recipe.
            var overwrite = true;
            IList<RecipeField> recipeFields = new List<RecipeField>();
            foreach (string fieldName in this.FieldNames)
            {
                var recipeField = new RecipeField(this.TableName, fieldName);
                var fieldValues = new RecipeItems(null);
                foreach (string columnName in columnNames)
                {
                    var recipeItem = recipeItems[columnName];
                    var value = recipeItem.GetRuntimeData(fieldName);
                    // A missing value falls back to the column default; once a value has been
                    // copied into the record, the item's runtime value for that recipe is set to
                    // 0.
                    if (value == null)
                        value = defaultValues[columnName];
                    else
                        recipeItem.SetRuntimeData(fieldName, 0);

                    fieldValues.Add(new TemporaryRecipeItem(columnName, value));
                }

                recipeField.FieldValues = fieldValues;
                recipeFields.Add(recipeField);
                // Example: with 50 recipes the list is flushed after the 21st and the 42nd, and
                // the final Update below writes the remaining 8; that final call also runs when
                // the list is empty.
                if (recipeFields.Count > _TransactionSize)
                {
                    this.storage.Query.Update(recipeFields.Cast<IStorableItem>(), overwrite);
                    // Records already written are disposed before the list is reused.
                    this._DisposeRecipeTables(recipeFields);
                    recipeFields.Clear();
                }
            }

            this.storage.Query.Update(recipeFields.Cast<IStorableItem>(), overwrite);
            this._DisposeRecipeTables(recipeFields);
            ServiceContainerCF.GetService<ISplashService>().RemoveMessage(splashMessage);
        }

        /// <summary>
        /// Reads the version record for the current TableName from the system table; returns null
        /// when none exists or when the read throws StorageReaderException, which is logged.
        /// </summary>
        private StorageTableVersion _GetStorageTableInfo()
        {
            var criteria = WhereExpression.Where(StringResolver.Resolve("", 59598)).IsEqualTo(this.TableName);
            try
            {
                return this.storage.Query.Select<IEnumerable<StorageTableVersion>>(StorageTableVersion.Create, StringResolver.Resolve("", 58978), criteria).FirstOrDefault();
            }
            catch (StorageReaderException ex)
            {
                _log.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Writes the version record holding Guid, SchemaVersion and DataVersion for the current
        /// TableName with overwrite; the runtime data version in it starts at 0.
        /// </summary>
        private void WriteRecipeTableInfo()
        {
            var versionInfo = new StorageTableVersion(this.TableName, this.Guid, this.SchemaVersion, this.DataVersion, 0, null);
            this.storage.Query.Update(new[] { versionInfo }, true);
        }

        /// <summary>
        /// Creates the storage table from a template record whose values fix the column types.
        /// VariantValue values are replaced by the default of the mapped CLR type.
        /// </summary>
        private void CreateTable()
        {
            var itemTemplateRow = new RecipeItems(null);
            foreach (IRecipeItem recipeItem in this.RecipeItems)
            {
                itemTemplateRow.Add(new RecipeItem { ColumnName = recipeItem.ColumnName, Value = recipeItem.Value is VariantValue ? this.getDefaultValueForType(BEDATATYPEConverter.ConvertFromBEDATATYPE(recipeItem.DataType)) : recipeItem.Value });
            }

            var templateRecipeField = new RecipeField(this.TableName, "_TEMPLATE_ROW", itemTemplateRow);
            this.storage.Scheme.CreateTable(templateRecipeField);
        }

        /// <summary>
        /// Identity written into the table's version record.
        /// </summary>
        [PeldevioBrowsable(false)]
        [ReplaceGuidOnImport]
        public Guid Guid { get; set; }

        /// <summary>
        /// The first non-empty assignment only stores the name. Later changes at runtime rename the
        /// storage table, and on success the version record under the old name is deleted and a new
        /// one written under the new name. In design mode storage is not touched and the rename
        /// always counts as successful.
        /// </summary>
        [PeldevioBrowsable(false)] 
        public string TableName
        {
            get { return this._tableName; }
            set
            {
                if (this._tableName == value)
                    return;

                // Initial setting of TableName
                if (string.IsNullOrEmpty(this._tableName))
                {
                    this._tableName = value;
                    return;
                }

                bool successFullRename = true;
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    if (this.storage.Scheme.RenameTable(this._tableName, value))
                    {
                        // _GetStorageTableInfo still reads the old name here, because _tableName
                        // is updated only further down.
                        var storageTableInfo = this._GetStorageTableInfo();
                        if (storageTableInfo != null)
                            this.storage.Query.Delete(new IStorableItem[] { storageTableInfo });
                    }
                    else
                    {
                        successFullRename = false;
                    }
                }

                // The cached table takes the new name even when the storage rename failed.
                if (this._recipeDataTable != null)
                {
                    this._recipeDataTable.TableName = value;
                }
                
                // On failure the old name stays and no TableNameChanged event is raised.
                if (successFullRename)
                {
                    this._tableName = value;

                    if (!PeldevioDesignerProperties.IsInDesignMode)
                        this.WriteRecipeTableInfo();

                    this.OnTableNameChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Name of the recipe last loaded through LoadRecipe; it stays null until the first load.
        /// </summary>
        [PeldevioBrowsable(false)] 
        public string LoadedRecipeField
        {
            get { return this._loadedRecipeField; }
            private set
            {
                if (this._loadedRecipeField == value)
                    return;

                this._loadedRecipeField = value;
            }
        }

        /// <summary>
        /// Each item's ColumnName in list order, rebuilt on every get; the loop casts to
        /// RecipeItem, so every entry must be of that concrete type.
        /// </summary>
        private List<string> ColumnNames
        {
            get
            {
                var columnNames = new List<string>();
                foreach (RecipeItem item in this.RecipeItems)
                {
                    columnNames.Add(item.ColumnName);
                }

                return columnNames;
            }
        }

        /// <summary>
        /// The setter replaces the list object itself, even with null, which the getter then turns
        /// into a new empty list.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public BindingList<string> FieldNames
        {
            get
            {
                if (this._fieldNames == null)
                {
                    this._fieldNames = new BindingList<string>();
                }

                return this._fieldNames;
            }
            set
            {
                this._fieldNames = value;
            }
        }

        /// <summary>
        /// Plain flag exposed through IRecipe; nothing in this class reads it.
        /// </summary>
        [PeldevioBrowsable(false)]
        public bool Online { get; set; }

        /// <summary>
        /// Builds and caches a RecipeField with an empty recipe name that holds a copy of each
        /// item's name, column, unit, character count and value, with null values replaced by 0.
        /// PropertyChanged with an empty name, which by convention means all properties changed, is
        /// raised once per copied item.
        /// </summary>
        private RecipeField recipeField
        {
            get
            {
                if (this._recipeTable == null)
                {
                    this._recipeTable = new RecipeField(this.TableName, string.Empty);
                    var values = new RecipeItems(this);

                    foreach (RecipeItem item in RecipeItems)
                    {
                        RecipeItem newRecipeItem = new RecipeItem();
                        newRecipeItem.Name = item.Name;
                        newRecipeItem.ColumnName = item.ColumnName;
                        newRecipeItem.UnitName = item.UnitName;
                        newRecipeItem.NumberOfCharacters = item.NumberOfCharacters;

                        if (item.Value == null)
                            newRecipeItem.Value = 0;
                        else
                            newRecipeItem.Value = item.Value;

                        values.Add(newRecipeItem);
                        this.FirePropertyChanged("");
                    }

                    this._recipeTable.FieldValues = values;
                }

                return this._recipeTable;
            }
        }

        /// <summary>
        /// Fetched once from the storage cache service and then kept; a null result is fetched
        /// again on the next access.
        /// </summary>
        private IStorage storage
        {
            get { return this._storage ?? (this._storage = this._storageCacheService.Value.GetStorage(StringResolver.Resolve("", 62972))); }
        }

        /// <summary>
        /// Shows the recipe selection dialog of the given kind, listing the names currently in
        /// storage, and returns the chosen name.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ShowSelectRecipeDialog(DialogKind dialogKind)
        {
            IList<string> fieldNames = this._GetFieldNames(this.TableName);
            return this.RecipeService.ShowSelectRecipeDialog(dialogKind, fieldNames);
        }

        /// <summary>
        /// The parameterless form always shows the selection dialog, because an empty name makes
        /// _SelectRecipeField ask the user.
        /// </summary>
        [Action(true, Name = "LoadRecipe", ActionName = "Load Recipe", Image = "pack://application:,,,/Tools;component/Recipe/Resources/recipe_load.png", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.RecipeActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", GroupName = "RecipeActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual void LoadRecipe()
        {
            LoadRecipe(null);
        }

        /// <summary>
        /// Loads by name with the communication-error warning enabled.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void LoadRecipe(string recipeFieldName)
        {
            LoadRecipe(recipeFieldName, true);
        }

        /// <summary>
        /// Writes a stored recipe to the connected tags, re-invoking itself synchronously on the UI
        /// thread when called from another thread. With the warning enabled and communication
        /// errors active the user may cancel. Otherwise the recipe is selected, written in one
        /// batch, recorded as loaded, published to the system tag and announced through the
        /// LoadedRecipe event.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void LoadRecipe(string recipeFieldName, bool showDialogWhenCommError)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new Action<string, bool>(LoadRecipe), recipeFieldName, showDialogWhenCommError);
                return;
            }

            if (showDialogWhenCommError)
            {
                if (_checkForCommunicationErrorAndShowDialog("LoadRecipe"))
                {
                    _log.Info("User pressed cancel in the communication warning");
                    return;
                }
            }
            _log.Info("Commerror check done");

            if (this.storage == null)
                return;

            IList<RecipeField> recipeTables = null;

            try
            {
                // recipeFieldName is filled in by the dialog when it was empty; a null result
                // means the user cancelled or no such recipe is stored.
                var selectedRecipeTable = this._SelectRecipeField(ref recipeFieldName, out recipeTables, out _, DialogKind.LoadRecipe);

                if (selectedRecipeTable == null)
                    return;

                this._LoadRecipeFromRecipeField(selectedRecipeTable);
                this.LoadedRecipeField = selectedRecipeTable.FieldName;
                // A failed validation shows a warning but does not undo the load or stop the steps
                // after it.
                this.AreRecipeItemsValid(MultiLanguageCFExtension.GetTranslation(TextsCF.RecipeLoadError));
                this._latestLoadedRecipeNameSystemTag.SetLatestLoadedRecipeName(this.LoadedRecipeField);
                this.FireLoadRecipeEvent();
                _log.Info("Recipe loaded: " + selectedRecipeTable.FieldName + StringResolver.Resolve("", 59760));
            }
            catch (Exception ex)
            {
                // Any exception from selecting or writing is logged and shown to the user instead
                // of propagating.
                _log.Error("Could not load recipe. " + ex.Message,  ex);
                this._messageBoxServiceCF.Value.Show(ex.Message, MultiLanguageCFExtension.GetTranslation(TextsCF.RecipeLoadError), PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
            }

            // Disposes the records read by the selection query.
            this._DisposeRecipeTables(recipeTables);
        }

        /// <summary>
        /// Disposes each record; the sequence itself must not be null.
        /// </summary>
        private void _DisposeRecipeTables(IEnumerable<RecipeField> recipeTables)
        {
            foreach (var recipeTable in recipeTables)
            {
                recipeTable.DisposeDisposable();
            }
        }

        /// <summary>
        /// Reads each item's current tag value into the item. All controllers used by the tags
        /// share one batch so the reads are committed together; each item must be a RecipeItem and
        /// each DataItem an IConnectableTag, or the casts throw.
        /// </summary>
        private void _LoadRuntimeData()
        {
            // Cache the lookup tables locally, because creation of the object
            // IRecipeItem lookupItem takes time.
            var lookItemCache = new Dictionary<IRecipeItem, IConnectableTag>();
            foreach (IRecipeItem item in this.RecipeItems)
            {
                lookItemCache[item] = (IConnectableTag)item.DataItem;
            }

            var dataSourceContainers = this._batchService.Value.GetControllersInUse(lookItemCache.Values).ToArray();

            this._batchService.Value.BatchStart(dataSourceContainers);
            foreach (var keyValuePair in lookItemCache)
            {
                RecipeItem item = (RecipeItem)keyValuePair.Key;
                IConnectableTag lookupItem = keyValuePair.Value;
                item.BatchRead(lookupItem);
            }

            this._batchService.Value.BatchCommit(dataSourceContainers);
        }

        /// <summary>
        /// Writes each stored value to its item's tag, matching stored entries to items by
        /// ColumnName; entries whose column no longer exists are skipped. A repeated ColumnName
        /// among the items makes ToDictionary throw.
        /// </summary>
        private void _LoadRecipeFromRecipeField(RecipeField recipeField)
        {
            var items = new Dictionary<IRecipeItem, object>();
            var lookupItems = new Dictionary<IRecipeItem, IConnectableTag>();

            var tableRecipeItems = this.RecipeItems.ToDictionary(x => x.ColumnName);

            foreach (var recipeItemInfo in recipeField.FieldValues)
            {
                IRecipeItem recipeItem;
                if (!tableRecipeItems.TryGetValue(recipeItemInfo.ColumnName, out recipeItem))
                {
                    continue;
                }

                items[recipeItem] = recipeItemInfo.Value;
                lookupItems[recipeItem] = (IConnectableTag)recipeItem.DataItem;
            }

            var dataSourceContainers = _batchService.Value.GetControllersInUse(lookupItems.Values).ToArray();
            _batchService.Value.BatchStart(dataSourceContainers);
            foreach (var item in items)
            {
                var recipeItem = (RecipeItem)item.Key;
                var tag = lookupItems[recipeItem];
                object value = item.Value;
                // A stored long sent to a UINT32 tag is narrowed with Convert.ToUInt32, which
                // throws OverflowException outside 0 to 4294967295, for example for -1; LoadRecipe
                // catches and shows that exception.
                if (((IBasicTag)tag).GlobalDataTypeOrDataTypeIfDefault == BEDATATYPE.UINT32 && value is long)
                    value = Convert.ToUInt32(value);
                // Writes are queued between BatchStart and BatchCommit across the controllers in
                // use.
                recipeItem.BatchWrite(tag, value);
            }
            _batchService.Value.BatchCommit(dataSourceContainers);
        }

        /// <summary>
        /// Returns true when the recipe action should be abandoned. With no active communication
        /// errors it returns false at once, and with errors but no message box service it returns
        /// true without asking. Otherwise it asks a Yes/No question that defaults to No and returns
        /// true when the answer is No. The argument is a text key, translated for both the message
        /// and the caption.
        /// </summary>
        private bool _checkForCommunicationErrorAndShowDialog(string translatedRecipeAction)
        {
            if (_opcClientStatusService.Value.NbrOfActiveCommErrors <= 0)
                return false;

            if (this._messageBoxServiceCF.Value == null)
                return true;

            string dialogMessage = MultiLanguageCFExtension.GetTranslation(translatedRecipeAction);
            return this._messageBoxServiceCF.Value.Show(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.CommunicationErrorWarningDuringRecipeAction), dialogMessage), dialogMessage + ": " + MultiLanguageCFExtension.GetTranslation(TextsCF.Warning), PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.No) == PeldevioDialogResult.No;
        }

        /// <summary>
        /// Without a name the selection dialog chooses the recipe.
        /// </summary>
        [Action(true, Name = "DeleteRecipe", ActionName = "Delete Recipe", Image = "pack://application:,,,/Tools;component/Recipe/Resources/Recipe_delete.png", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.RecipeActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", GroupName = "RecipeActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void DeleteRecipe()
        {
            DeleteRecipe(null);
        }

        /// <summary>
        /// Deletes a stored recipe after confirmation; it is re-invoked on the UI thread when
        /// called from another thread and does nothing when no storage is available.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void DeleteRecipe(string recipeFieldName)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new Action<string>(DeleteRecipe), recipeFieldName);
                return;
            }

            _log.Info("Recipe.DeleteRecipe");

            if (this.storage == null)
                return;

            IList<RecipeField> recipeTables; IList<string>existingRecipes;
            var selectedRecipeTable = this._SelectRecipeField(ref recipeFieldName, out recipeTables, out existingRecipes, DialogKind.DeleteRecipe);

            if (selectedRecipeTable != null)
                this._DeleteRecipe(selectedRecipeTable);

            this._DisposeRecipeTables(recipeTables);
        }

        /// <summary>
        /// Resolves a recipe name and reads its stored record; existingRecipes always receives the
        /// names currently in storage. An empty name opens the dialog, and if it is still empty or
        /// the query throws StorageReaderException the result is null with an empty recipeTables
        /// list. Otherwise the first record whose FieldName equals the name is returned, and all
        /// matches are handed back for disposal.
        /// </summary>
        private RecipeField _SelectRecipeField(ref string recipeFieldName, out IList<RecipeField> recipeTables, out IList<string> existingRecipes, DialogKind dialogKind)
        {
            existingRecipes = this._GetFieldNames(this.TableName);
            if (string.IsNullOrEmpty(recipeFieldName))
                recipeFieldName = this.RecipeService.ShowSelectRecipeDialog(dialogKind, existingRecipes);

            // Assigned before any early return, so callers get an empty list rather than an
            // unassigned one.
            recipeTables = new List<RecipeField>();

            if (string.IsNullOrEmpty(recipeFieldName))
                return null;

            var criteria = WhereExpression.Where("FieldName").IsEqualTo(recipeFieldName);
            try
            {
                recipeTables = this.storage.Query.Select(x => RecipeField.Create(x, this.TableName), this.TableName, criteria).ToList();
            }
            catch (StorageReaderException ex)
            {
                _log.Error(ex.Message, ex);
                return null;
            }
            return recipeTables.FirstOrDefault();
        }

        /// <summary>
        /// Reads only the FieldName column of every record in the given table; a missing table or a
        /// StorageReaderException gives an empty list.
        /// </summary>
        private IList<string> _GetFieldNames(string selectFromtable)
        {
            IList<string> fieldNames;

            if (this.storage.Scheme.TableExists(selectFromtable))
            {
                try
                {
                    fieldNames = this.storage.Query.Select(this._PopulateFieldNames, selectFromtable, null, new[] { "FieldName" });
                }
                catch (StorageReaderException ex)
                {
                    _log.Error(ex.Message, ex);
                    fieldNames = new List<string>();
                }
            }
            else
                return new List<string>();

            return fieldNames;
        }

        /// <summary>
        /// Collects the FieldName value of each remaining row; a DBNull value makes the string cast
        /// throw InvalidCastException.
        /// </summary>
        private IList<string> _PopulateFieldNames(IDataReader reader)
        {
            IList<string> fieldNames = new List<string>();
            int fieldNameColumnIndex = reader.GetOrdinal("FieldName");

            while (reader.Read())
            {
                fieldNames.Add((string)reader[fieldNameColumnIndex]);
            }

            return fieldNames;
        }

        /// <summary>
        /// Asks for confirmation with the second button as default and deletes only on Yes; without
        /// a message box service the record is deleted without asking.
        /// </summary>
        private void _DeleteRecipe(RecipeField selectedRecipeField)
        {
            var message = string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.DeleteRecipeWarning) + ": " + MultiLanguageCFExtension.GetTranslation(TextsCF.DoYouWantToContinue), selectedRecipeField.FieldName);

            if (this._messageBoxServiceCF.Value != null)
                if (this._messageBoxServiceCF.Value.Show(message, MultiLanguageCFExtension.GetTranslation(TextsCF.DeleteRecipe), PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes) != PeldevioDialogResult.Yes)
                    return;

            this.storage.Query.Delete(new IStorableItem[] { selectedRecipeField });
        }

        /// <summary>
        /// Resolved from the service container on the first get when unset; the setter lets another
        /// implementation be supplied.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public IRecipeServiceCF RecipeService
        {
            get
            {
                if (this.recipeService == null)
                    this.recipeService = ServiceContainerCF.GetService<IRecipeServiceCF>();
                
                return this.recipeService;
            }
            set
            {
                this.recipeService = value;
            }
        }

        /// <summary>
        /// Created on first use; shows progress while a CSV import runs.
        /// </summary>
        private NotificationLogic ImportNotificationLogic
        {
            get
            {
                if (this.importNotificationLogic == null)
                {
                    this.importNotificationLogic = new NotificationLogic();
                }

                return this.importNotificationLogic;
            }
        }

        /// <summary>
        /// Created on first use; shows that offline editing is active.
        /// </summary>
        private NotificationLogic OfflineNotificationLogic
        {
            get
            {
                if (this.offlineNotificationLogic == null)
                {
                    this.offlineNotificationLogic = new NotificationLogic();
                }

                return this.offlineNotificationLogic;
            }
        }

        /// <summary>
        /// Runtime only, since the assertion fails in design mode. Marks each item's data item
        /// offline and shows a notification naming the table, re-invoking itself on the UI thread
        /// when needed.
        /// </summary>
        [Action(Name = "StartOfflineRecipeEditing", ActionName = "Start Offline Recipe Editing", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/recipe_start_offline_editing.png", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.RecipeActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", GroupName = "RecipeActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void StartOfflineRecipeEditing()
        {
            Assert.IsTrue(!PeldevioDesignerProperties.IsInDesignMode, "This method is not supported in designmode.");

            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new Action(this.StartOfflineRecipeEditing));
                return;
            }
            _log.Info("Entering offline mode.");

            foreach (IRecipeItem item in this.RecipeItems)
            {
                item.DataItem.Offline = true;
            }

            this.OfflineNotificationLogic.UpdateNotificationMessage(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.RecipeOffline), this.TableName));
        }

        /// <summary>
        /// Brings each data item back online, then reads the current tag values into the items so
        /// they reflect the live values, and hides the offline notification.
        /// </summary>
        [Action(Name = "EndOfflineRecipeEditing", ActionName = "End Offline Recipe Editing", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/recipe_end_offline_editing.png", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.RecipeActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", GroupName = "RecipeActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void EndOfflineRecipeEditing()
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new Action(EndOfflineRecipeEditing));
                return;
            }
            
            _log.Info("Exiting offline mode.");

            foreach (IRecipeItem item in this.RecipeItems)
            {
                item.DataItem.Offline = false;
            }

            this._LoadRuntimeData();
            this.OfflineNotificationLogic.HideNotification();
        }

        /// <summary>
        /// SaveRecipe() calls SaveRecipe(null), which resolves to the string overload and then
        /// SaveRecipe(null, true), so the dialog opens and replacing an existing recipe is
        /// confirmed.
        /// </summary>
        [Action(Name = "SaveRecipe", ActionName = "Save Recipe", Image = "pack://application:,,,/Tools;component/Recipe/Resources/recipe_save.png", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.RecipeActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", GroupName = "RecipeActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void SaveRecipe()
        {
            SaveRecipe(null);
        }

        /// <summary>
        /// Opens the dialog; userConfirmation decides whether replacing an existing recipe needs a
        /// Yes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void SaveRecipe(bool userConfirmation)
        {
            SaveRecipe(null, userConfirmation);
        }

        /// <summary>
        /// Saves under the given name, asking before an existing recipe is replaced.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void SaveRecipe(string recipeFieldName)
        {
            SaveRecipe(recipeFieldName, true);
        }

        /// <summary>
        /// Stores the current tag values as a recipe, reusing a stored record with that name or
        /// creating a new one under the chosen name. Tag values are read in one batch and
        /// validated, and an invalid item shows a warning and nothing is stored. The live
        /// RecipeItems collection becomes the record's values before it is written.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void SaveRecipe(string recipeFieldName, bool userConfirmation, bool showDialogWhenCommError = true)
        {
            if (showDialogWhenCommError)
            {
                if (this._checkForCommunicationErrorAndShowDialog("SaveRecipe"))
                {
                    _log.Info("User pressed cancel in the communication warning");
                    return;
                }
            }

            _log.Info("Commerror check done");

            IList<RecipeField> recipeTables;
            IList<string> fieldNames;

            RecipeField recipeField = this._SelectRecipeField(ref recipeFieldName, out recipeTables, out fieldNames, DialogKind.SaveRecipe);

            if (recipeField == null)
            {
                // Save new recipe  
                recipeField = new RecipeField(this.TableName, recipeFieldName);
            }

            this._LoadRuntimeData();

            if (!this.AreRecipeItemsValid(MultiLanguageCFExtension.GetTranslation(TextsCF.RecipeSaveError)))
                return;

            recipeField.FieldValues = this.RecipeItems;
            this._StoreRecipeTable(fieldNames, recipeField, userConfirmation);

            this._DisposeRecipeTables(recipeTables);
        }

        /// <summary>
        /// Decides whether to write. Without a message box service the record is written at once
        /// and the runtime data version is not incremented. A name already in storage is
        /// overwritten directly when userConfirmation is false, otherwise only after a Yes answer
        /// that is also the default; new names are saved without a question.
        /// </summary>
        private void _StoreRecipeTable(IEnumerable<string> fieldNames, RecipeField currentRecipeTable, bool userConfirmation)
        {
            if (this._messageBoxServiceCF.Value == null)
            {
                this.storage.Query.Update(new[] { currentRecipeTable }, true);
                return;
            }
            
            if (fieldNames != null)
            {
                var recipeNames = fieldNames.ToList();
                if (recipeNames.Contains(currentRecipeTable.FieldName))
                {
                    var message = string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.SaveRecipeWarning) + ": " + MultiLanguageCFExtension.GetTranslation(TextsCF.ReplaceVerification), currentRecipeTable.FieldName);
                    if (!userConfirmation)
                    {
                        this._SaveRecipeTable(currentRecipeTable);
                        return;
                    }
                    
                    if (this._messageBoxServiceCF.Value.Show(message, MultiLanguageCFExtension.GetTranslation(TextsCF.SaveRecipe), PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes)
                        this._SaveRecipeTable(currentRecipeTable);
                    return;
                }
            }

            this._SaveRecipeTable(currentRecipeTable);
        }

        /// <summary>
        /// Writes the record, then increments DataVersionRunTime in the table's version record, for
        /// example from 4 to 5, when such a record exists; without one only the recipe record is
        /// written.
        /// </summary>
        private void _SaveRecipeTable(RecipeField currentRecipeTable)
        {
            this.storage.Query.Update(new[] { currentRecipeTable }, true);
            var storageTableInfo = this._GetStorageTableInfo();
            if (storageTableInfo != null)
            {
                storageTableInfo.DataVersionRunTime = storageTableInfo.DataVersionRunTime + 1;
                this.storage.Query.Update(new[] { storageTableInfo }, true);
            }
            _log.Info("Recipe saved: " + currentRecipeTable.FieldName + StringResolver.Resolve("", 61177));
        }

        /// <summary>
        /// Exports to a comma-delimited file in the startup directory named after the table, using
        /// the default code page and an empty database name.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ExportRecipe()
        {
            ExportRecipe("", FileDirectory.StartupPath, this.TableName, string.Empty, true, this._encodingCodePage);
        }

        /// <summary>
        /// These overloads fill in the missing arguments: an empty database name, the startup
        /// directory unless a path or directory is given, comma delimiting unless stated and the
        /// default code page.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ExportRecipe(string fileName)
        {
            ExportRecipe("", FileDirectory.StartupPath, fileName, string.Empty, true, this._encodingCodePage);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ExportRecipe(string fileName, bool delimitedWithComma)
        {
            ExportRecipe("", FileDirectory.StartupPath, fileName, string.Empty, delimitedWithComma, this._encodingCodePage);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ExportRecipe(FileDirectory csvFileDirectory, string fileName, bool delimitedWithComma)
        {
            ExportRecipe("", csvFileDirectory, fileName, string.Empty, delimitedWithComma, this._encodingCodePage);
        }

        /// <summary>
        /// An explicit csvPath switches the directory kind to AbsolutePath.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ExportRecipe(string fileName, string csvPath, bool delimitedWithComma)
        {
            ExportRecipe("", FileDirectory.AbsolutePath, fileName, csvPath, delimitedWithComma, this._encodingCodePage);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ExportRecipe(string databaseName, FileDirectory csvFileDirectory, string fileName, string csvPath, bool delimitedWithComma)
        {
            ExportRecipe(databaseName, csvFileDirectory, fileName, csvPath, delimitedWithComma, this._encodingCodePage);
        }

        /// <summary>
        /// Marshals to the UI thread, refuses in simulation mode, then exports the table with a
        /// Name column followed by the item columns in their sorted order.
        /// </summary>
        [Action(Name = "ExportRecipe", ActionName = "Export Recipe", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ExportRecipe_32x32.png", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.RecipeExportActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", GroupName = "RecipeActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ExportRecipe(string databaseName, FileDirectory csvFileDirectory, string fileName, string csvPath, bool delimitedWithComma, int encodingCodePage)
        {
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new ExportRecipeHandler(ExportRecipe), databaseName, csvFileDirectory, fileName, csvPath, delimitedWithComma, encodingCodePage);
                return;
            }
            if (this._InSimulationModeNoExportPossible(""))
                return;

            _log.Info("Exporting recipe");

            var databaseImportExportService = ServiceContainerCF.GetService<IDatabaseImportExportService>();
            var columns = new List<string> { "Name" };
            columns.AddRange(RecipeItems.GetSortedColumnNames());

            databaseImportExportService.Export(databaseName, this.TableName, csvFileDirectory, string.Empty, fileName, csvPath, true, delimitedWithComma, false, columns, false, false, encodingCodePage);
        }

        /// <summary>
        /// Imports from a comma-delimited file in the startup directory named after the table,
        /// overwriting existing recipes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ImportRecipe()
        {
            ImportRecipe("", FileDirectory.StartupPath, this.TableName, string.Empty, true, true);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ImportRecipe(string fileName, bool overwrite)
        {
            ImportRecipe("", FileDirectory.StartupPath, fileName, string.Empty, overwrite, true);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ImportRecipe(string fileName, bool overwrite, bool delimitedWithComma)
        {
            ImportRecipe("", FileDirectory.StartupPath, fileName, string.Empty, overwrite, delimitedWithComma);
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ImportRecipe(FileDirectory csvFileDirectory, string fileName, bool overwrite, bool delimitedWithComma)
        {
            ImportRecipe("", csvFileDirectory, fileName, string.Empty, overwrite, delimitedWithComma);
        }

        /// <summary>
        /// An explicit csvPath switches the directory kind to AbsolutePath.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void ImportRecipe(string fileName, string csvPath, bool overwrite, bool delimitedWithComma)
        {
            ImportRecipe("", FileDirectory.AbsolutePath, fileName, csvPath, overwrite, delimitedWithComma);
        }

        /// <summary>
        /// Delegates matching the full Import and Export signatures so those methods can be passed
        /// to InvokeSynchronized.
        /// </summary>
        private delegate void ImportRecipeHandler(string databaseName, FileDirectory csvFileDirectory, string fileName, string csvPath, bool overwrite, bool delimitedWithComma);

        private delegate void ExportRecipeHandler(string databaseName, FileDirectory csvFileDirectory, string fileName, string csvPath, bool delimitedWithComma, int encodingCodePage);

        /// <summary>
        /// Runs on the UI thread and refuses in simulation mode. The import service checks and may
        /// change the path, and a null result or an empty path stops the import. Parsing and
        /// storing then run on a thread-pool thread, so the call returns before the import
        /// finishes.
        /// </summary>
        [Action(Name = "ImportRecipe", ActionName = "Import Recipe", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/ImportRecipe_32x32.png", EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.RecipeImportActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", GroupName = "RecipeActionGroup", KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ImportRecipe(string databaseName, FileDirectory csvFileDirectory, string fileName, string csvPath, bool overwrite, bool delimitedWithComma)
        {
            IDatabaseExportParams Params;
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeSynchronized(new ImportRecipeHandler(ImportRecipe), databaseName, csvFileDirectory, fileName, csvPath, overwrite, delimitedWithComma);
                return;
            }

            if (this._InSimulationModeNoExportPossible("Import"))
                return;

            _log.Info("Importing Recipe Table: " + this.TableName + " using Recipe.ImportRecipe()");

            Params = new DatabaseExportParams { DatabaseName = databaseName, TableName = this.TableName, CSVFileDirectory = csvFileDirectory, GroupName = "", FileName = fileName, Path = csvPath, Overwrite = overwrite, DelimitedWithComma = delimitedWithComma, SortedColumns = this.RecipeItems.GetSortedColumnNames() };

            Params = ServiceContainerCF.GetService<IDatabaseImportExportService>().CheckAndSetImportPath(Params);
            if (Params != null)
            {
                if (string.IsNullOrEmpty(Params.Path))
                    return;

                ThreadPool.QueueUserWorkItem(this._ImportRecipe, Params);
            }
        }

        /// <summary>
        /// Returns false outside simulation mode. In simulation mode it shows the import message
        /// when action is exactly Import and the export message for anything else, then returns
        /// true.
        /// </summary>
        private bool _InSimulationModeNoExportPossible(string action = "")
        {
            if (!PeldevioApplication.IsInvNextSimulationMode)
                return false;
            
            this._messageBoxServiceCF.Value.Show((action == "Import" ? MultiLanguageCFExtension.GetTranslation(TextsCF.NoRecipeImportInSimulationMode) : MultiLanguageCFExtension.GetTranslation(TextsCF.NoRecipeExportInSimulationMode)), "", true);
            
            return true;
        }

        /// <summary>
        /// Thread-pool entry point that lowers its thread priority to BelowNormal, parses the CSV
        /// through the import service and stores the rows while the import notification is shown; a
        /// null parse result ends the work without a notification.
        /// </summary>
        private void _ImportRecipe(object state)
        {
            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
            IDatabaseExportParams Params = state as IDatabaseExportParams;

            if (Params == null)
                return;

            var notificationMessage = string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.NotificationWindowImportingDatabase), Params.TableName);

            var rows = ServiceContainerCF.GetService<IDatabaseImportExportService>().ParseCsvFile(Params);
            if (rows == null)
                return;

            this.ImportNotificationLogic.UpdateNotificationMessage(notificationMessage, 3, true);
            this._ImportRows(rows, Params.Overwrite);
            this.ImportNotificationLogic.HideNotification();
        }

        /// <summary>
        /// The first row is the header, and each later row starts with the recipe name followed by
        /// one value per header column. Values are placed at the position of their column in
        /// RecipeItems.ColumnNames, and columns the recipe lacks are skipped. Records are written
        /// in batches of 21, and any exception stops the import, is logged and shown, while batches
        /// already written stay stored.
        /// </summary>
        private void _ImportRows(IList<IList<string>> rows, bool overwrite)
        {
            IList<string> headerRow = null;
            List<string> columnNames = null;
            RecipeItemInfo[] recipeItemInfos = null;

            if (this.storage == null)
                return;

            var isHeader = true;
            columnNames = this.RecipeItems.ColumnNames;
            try
            {
                var importObjects = new List<RecipeFieldInfo>();
                foreach (IList<string> row in rows)
                {
                    if (isHeader)
                    {
                        headerRow = row;
                        isHeader = false;
                        continue;
                    }

                    var index = 0;
                    // The array is sized from the row's value count but indexed by column
                    // position; for example, header Name, Speed, Temp with columns Speed, Temp
                    // gives two slots, with Speed at 0 and Temp at 1.
                    recipeItemInfos = new RecipeItemInfo[row.Count - 1];
                    RecipeFieldInfo recipeFieldInfo = null;

                    foreach (string csvField in row)
                    {
                        if (index == 0)
                        {
                            recipeFieldInfo = new RecipeFieldInfo(this.TableName, csvField);
                        }
                        else
                        {
                            this._SetCSVField(index, recipeItemInfos, csvField, headerRow, columnNames);
                        }

                        index++;
                    }

                    if (recipeFieldInfo != null)
                    {
                        recipeFieldInfo.FieldValues = recipeItemInfos.ToList();
                        importObjects.Add(recipeFieldInfo);
                    }

                    if (importObjects.Count > _TransactionSize)
                    {
                        this.storage.Query.Update(importObjects.Cast<IStorableItem>(), overwrite);
                        importObjects.Clear();
                    }
                }
                this.storage.Query.Update(importObjects.Cast<IStorableItem>(), overwrite);
            }
            catch (Exception ex)
            {
                this._LogCSVParsingException(ex);
            }
        }

        /// <summary>
        /// Logs at Info level with the exception and shows the translated failure message for the
        /// table as both text and caption.
        /// </summary>
        private void _LogCSVParsingException(Exception ex)
        {
            var message = "Could not Import Recipe Table: " + this.TableName + ".  See log file for more information.";

            _log.Info(message, ex);

            this._messageBoxServiceCF.Value.Show(string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.ImportRecipeFailed), this.TableName), string.Format(MultiLanguageCFExtension.GetTranslation(TextsCF.ImportRecipeFailed), this.TableName), true);
        }

        /// <summary>
        /// Rewrites a number so its decimal separator matches the current culture. In a comma
        /// culture every dot becomes a comma, so 2.5 becomes 2,5; otherwise every comma becomes the
        /// culture separator, so 2,5 becomes 2.5.
        /// </summary>
        private string _RemoveDecimalGroupSeparator(string csvField)
        {
            return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ","
                ? csvField.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                : csvField.Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        /// <summary>
        /// Converts one CSV cell using the header name at the same index and stores it at that
        /// column's position among the recipe columns; a header not found among the column names is
        /// ignored. The text is prepared by data type in _initRuntimeData and then converted to the
        /// item's data type.
        /// </summary>
        private void _SetCSVField(int index, RecipeItemInfo[] recipeItemInfos, string csvField, IList<string> headerRow, List<string> columnNames)
        {
            RecipeItemInfo recipeItemInfo;
            int recipeItemInfosIndex;

            recipeItemInfo = new RecipeItemInfo();
            var currentColumn = headerRow[index];
            recipeItemInfo.ColumnName = currentColumn;
            recipeItemInfosIndex = columnNames.FindIndex(t => t == currentColumn);

            if (recipeItemInfosIndex == -1)
            {
                return;
            }

            // RecipeItems is indexed by the same position as ColumnNames, since both follow the
            // item order.
            var dataType = this.RecipeItems[recipeItemInfosIndex].DataType;
            var runtimeDataValue = BEDATATYPEConverter.ConvertValueByBEDATATYPE(this._initRuntimeData(dataType, csvField), dataType, true);
            recipeItemInfo.Value = runtimeDataValue;

            recipeItemInfos[recipeItemInfosIndex] = recipeItemInfo;
        }

        /// <summary>
        /// Float and double text gets the culture's decimal separator, strings lose one pair of
        /// surrounding quotes, variants are wrapped in VariantValue, and other types pass through
        /// as text for the converter.
        /// </summary>
        private object _initRuntimeData(BEDATATYPE type, string csvField)
        {
            if (type == BEDATATYPE.FLOAT || type == BEDATATYPE.DOUBLE)
                return this._RemoveDecimalGroupSeparator(csvField);

            if (type == BEDATATYPE.STRING)
                return _ParseAndRemoveExtraQuotesIfFoundInValue(csvField);

            if (type == BEDATATYPE.VARIANT)
                return new VariantValue(csvField);

            return csvField;
        }

        /// <summary>
        /// Removes the first and last double quote when there are at least two. For example, abc
        /// wrapped in quotes becomes abc, and a value containing a single quote is returned
        /// unchanged.
        /// </summary>
        private static string _ParseAndRemoveExtraQuotesIfFoundInValue(string str)
        {
            if (!str.Contains(_DQ))
                return str;

            int endIndex, startIndex;
            startIndex = str.IndexOf(_DQ,StringComparison.CurrentCulture);
            endIndex = str.LastIndexOf(_DQ,StringComparison.CurrentCulture);
            
            if (startIndex == endIndex)
                return str;

            // The last quote is removed first so startIndex still points at the right character.
            str = str.Remove(endIndex, 1);
            str = str.Remove(startIndex, 1);
            
            return str;
        }

        /// <summary>
        /// Checks the items in order, skipping date-and-time items, and stops at the first invalid
        /// one, whose InvalidText is shown in a warning captioned redText. Returns whether every
        /// checked item was valid.
        /// </summary>
        private bool AreRecipeItemsValid(string redText)
        {
            var validRecipe = true;
            var invalidText = string.Empty;

            foreach (RecipeItem recipeItem in this.RecipeItems)
            {
                if (recipeItem.DataType == BEDATATYPE.TAG_DATE_AND_TIME)
                    continue;

                if (recipeItem.IsValid())
                    continue;
                
                invalidText = recipeItem.InvalidText;
                validRecipe = false;
                break;
            }

            if (!validRecipe)
            {
                this._messageBoxServiceCF.Value.Show(invalidText, redText, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
            }

            return validRecipe;
        }

        /// <summary>
        /// Adds a recipe name unless it is already present; when addToRecipeItems is set, each item
        /// gets a default runtime value for it, typed from its column.
        /// </summary>
        private void AddFieldName(string newFieldName, bool addToRecipeItems = true)
        {
            if (this.FieldNames.Contains(newFieldName))
                return;

            this.FieldNames.Add(newFieldName);

            if (addToRecipeItems)
                this.addNewFieldNameToRecipeItems(newFieldName);
        }

        /// <summary>
        /// Sets the name at fieldIndex, first padding FieldNames with empty strings so the index
        /// exists: with 2 names and index 4, diff is 3 and three entries are added, which makes
        /// index 4 valid. Runtime data moves to the new name only when the old name is non-empty
        /// and differs ordinally from the new one.
        /// </summary>
        private void renameFieldNameInRecipeItems(int fieldIndex, string newFieldNameForColumn)
        {
            string oldFieldName;

            if (fieldIndex >= this.FieldNames.Count)
            {
                var diff = fieldIndex - this.FieldNames.Count+1;
                for (var i = 0; i < diff; i++)
                {
                    this.FieldNames.Add(string.Empty);
                }
            }

            oldFieldName = this.FieldNames[fieldIndex];
            this.FieldNames[fieldIndex] = newFieldNameForColumn;

            if (string.IsNullOrEmpty(oldFieldName))
                return;

            if (string.CompareOrdinal(oldFieldName, newFieldNameForColumn) == 0)
                return;

            foreach (IRecipeItem item in this.RecipeItems)
            {
                item.RenameRuntimeData(oldFieldName, newFieldNameForColumn);
            }
        }

        /// <summary>
        /// Seeds a new recipe name in each item with the default value of that item's column type.
        /// </summary>
        private void addNewFieldNameToRecipeItems(string newFieldNameForColumn)
        {
            foreach (IRecipeItem item in RecipeItems)
            {
                var columnDataType = this.GetColumnType(item.Name);
                var defaultValue = this.getDefaultValueForType(columnDataType);
                item.SetRuntimeData(newFieldNameForColumn, defaultValue);
            }
        }

        /// <summary>
        /// Uses the cached DataTable column type when the table exists; otherwise it maps the data
        /// type of the item matching the column, and an unknown name falls back to int.
        /// </summary>
        private Type GetColumnType(string columnName)
        {
            Type type;
            if (this._recipeDataTable != null)
                return this._recipeDataTable.Columns[columnName].DataType;
            
            foreach (var fieldName in this.ColumnNames)
            {
                if (columnName != fieldName) continue;
                
                type = BEDATATYPEConverter.ConvertFromBEDATATYPE(this.findRecipeItem(fieldName).DataType);
                return type;
            }
            return typeof(int);
        }
      
        /// <summary>
        /// Resets each item's runtime value for the recipe to 0 where one exists, raises
        /// DataVersion once if any value was reset, then removes the name from FieldNames.
        /// </summary>
        private void RemoveFieldNameFromRecipeItems(string oldField)
        {
            var fieldNamesCountIncreased = false;

            foreach (IRecipeItem item in RecipeItems)
            {
                if (item.GetRuntimeData(oldField) == null)
                    continue;

                item.SetRuntimeData(oldField, 0);
                fieldNamesCountIncreased = true;
            }

            if (fieldNamesCountIncreased)
                this.DataVersion++;

            FieldNames.Remove(oldField);
        }

        /// <summary>
        /// Sets one value and reports whether it changed, raising DataVersion on a change; only the
        /// first item whose Name matches is used, and no match returns false. Example: stored 5 and
        /// new 7 gives Equals false, so DataVersion rises and true is returned; storing 5 again
        /// gives a different boxed object, but Equals is true, so the result is false.
        /// </summary>
        private bool SetNewRuntimeData(string column, string recipeField, object value)
        {
            var recipeItems = from r in this.RecipeItems where string.CompareOrdinal(column, r.Name) == 0 select r;

            foreach (var recipeItem in recipeItems)
            {
                var originalData = recipeItem.GetRuntimeData(recipeField);
                recipeItem.SetRuntimeData(recipeField, value);
                var newData = recipeItem.GetRuntimeData(recipeField);

                // Reference equality, which catches both values being null or the item handing
                // back the same object.
                if (newData == originalData)
                    return false;

                if (newData == null || originalData == null || !originalData.Equals(value))
                {
                    this.DataVersion++;
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Renaming a column drops the cached table, bumps the schema version in design mode and
        /// converts the runtime data of the column looked up by oldFieldName to the given type.
        /// </summary>
        private void ChangeFieldName(string oldFieldName, string newFieldName, BEDATATYPE bedatatype)
        {
            if (string.CompareOrdinal(oldFieldName, newFieldName) == 0)
                return;

            this._recipeDataTable = null;
            this.IncreaseSchemaVersion();
            this.changeDataType(oldFieldName, bedatatype, true);
        }

        /// <summary>
        /// Returns the CLR type the column ends up with. With a cached table holding the column, an
        /// equal type returns at once, an empty table just retypes the column, and a filled table
        /// converts the runtime data and rebuilds the column. Without the column only the runtime
        /// data is converted. Unless suppressed, a change then bumps the schema version and raises
        /// ColumnDataTypeChanged.
        /// </summary>
        private System.Type ChangeColumnDataType(string columnNameToChange, BEDATATYPE newDataType, bool suppressChangeNotification = false)
        {
            var type = BEDATATYPEConverter.ConvertFromBEDATATYPE(newDataType);

            if (this._recipeDataTable != null && this._recipeDataTable.Columns.Contains(columnNameToChange))
            {
                // No change
                if (type == this._recipeDataTable.Columns[columnNameToChange].DataType)
                {
                    // Returns before the notification block, so an unchanged type never raises the
                    // event.
                    return type;
                }

                // Change of type in dataset without rows
                if (this._recipeDataTable.Rows.Count == 0)
                {
                    this._recipeDataTable.Columns[columnNameToChange].DataType = type;
                }
                else
                {
                    // The runtime data is converted without its own schema bump;
                    // changeColumnByName bumps the version once the column is rebuilt.
                    type = this.changeDataType(columnNameToChange, newDataType, false);
                    this.changeColumnByName(columnNameToChange, type);
                }
            }
            else
            {
                type = this.changeDataType(columnNameToChange, newDataType, true);
            }

            if (!suppressChangeNotification)
            {
                this.IncreaseSchemaVersion();
                this.FireColumnDataTypeChangedEvent();
            }
            
            return type;
        }

        /// <summary>
        /// ADO.NET does not allow a column's DataType to change once the column holds data, so a
        /// temporary column of the new type is added, each row's value converted with the current
        /// culture and the old column replaced. Failed conversions get the type's default and make
        /// the result false. The rebuilt column ends up last in the Columns collection.
        /// </summary>
        private bool changeColumnByName(string columnNameToChange, Type newType)
        {
            var result = true;
            if (!this._recipeDataTable.Columns.Contains(columnNameToChange))
                return false;
            if (this._recipeDataTable.Columns[columnNameToChange].DataType == newType)
                return true;
            try
            {
                var newColumn = new DataColumn("tempcolumn", newType);
                this._recipeDataTable.Columns.Add(newColumn);
                foreach (DataRow dataRow in this._recipeDataTable.Rows)
                {
                    try
                    {
                        dataRow["tempcolumn"] = Convert.ChangeType(dataRow[columnNameToChange], newType,
                            CultureInfo.CurrentCulture);
                    }
                    catch
                    {
                        dataRow["tempcolumn"] = this.getDefaultValueForType(newType);
                        result = false;
                    }
                }

                this._recipeDataTable.Columns.Remove(columnNameToChange);
                newColumn.ColumnName = columnNameToChange;
            }
            catch
            {
                result = false;
            }

            // Removes the temporary column if an exception left it behind.
            if (this._recipeDataTable.Columns.Contains("tempcolumn"))
                this._recipeDataTable.Columns.Remove("tempcolumn");

            this.IncreaseSchemaVersion();
            return result;
        }

        /// <summary>
        /// Default per type: an empty string, 1980-01-01 for DateTime, the zero value for other
        /// value types such as 0 or false, and null for other reference types.
        /// </summary>
        private object getDefaultValueForType(Type type)
        {
            if (type == typeof(string))
                return string.Empty;
            
            if (type == typeof(DateTime))
                return new DateTime(1980, 1, 1);
            
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>
        /// Converts each recipe's runtime value in one column to the CLR type of newDataType with
        /// the current culture; null values and values already of that type are skipped. For
        /// DEFAULT nothing is converted and the type of the first differing value is reported. A
        /// failed conversion is logged and replaced by the type's default. Returns the type of the
        /// last converted value, or the mapped type when none was converted.
        /// </summary>
        private Type changeDataType(string columnName, BEDATATYPE newDataType, bool checkSchemaVersion = true)
        {
            Type newType = null;
            var increaseDataVersion = false;

            var type = BEDATATYPEConverter.ConvertFromBEDATATYPE(newDataType);

            foreach (var fieldName in this.FieldNames)
            {
                // Looked up once per recipe; when the column has no item, nothing is converted.
                var recipeItem = this.findRecipeItem(columnName);
                if (recipeItem == null)
                    continue;

                var runtimeData = recipeItem.GetRuntimeData(fieldName);
                if (runtimeData == null)
                    continue;

                if (type == runtimeData.GetType())
                    continue;

                if (newDataType == BEDATATYPE.DEFAULT)
                {
                    if (newType == null)
                        newType = runtimeData.GetType();
                    continue;
                }

                object newRuntimeValue;
                try
                {
                    newRuntimeValue = Convert.ChangeType(runtimeData, type, CultureInfo.CurrentCulture);
                }
                catch (Exception e)
                {
                    _log.ErrorFormat("Could not update recipes with new data type of Type {0}.\r\nColumnName = {1}, FieldName = {2}.\r\nException message: {3}", type, columnName, fieldName, e.Message);
                    newRuntimeValue = this.getDefaultValueForType(type);
                }
                newType = newRuntimeValue.GetType();
                increaseDataVersion = true;
                recipeItem.SetRuntimeData(fieldName, newRuntimeValue);
            }

            // The schema version rises only when at least one value was actually converted and the
            // caller asked for the check.
            if (increaseDataVersion && checkSchemaVersion)
            {
                this.IncreaseSchemaVersion();
            }

            return newType ?? type;
        }

        /// <summary>
        /// Raises IRecipe.LoadedRecipe with the loaded recipe name; does nothing without
        /// subscribers.
        /// </summary>
        private void FireLoadRecipeEvent()
        {
            if(this._loadedRecipeHandler == null) return;
            this._loadedRecipeHandler(this, new LoadedRecipeEventArgs(this.LoadedRecipeField));
        }

        /// <summary>
        /// Backs IRecipe.TableNameChanged through explicit add and remove accessors.
        /// </summary>
        private event EventHandler tableNameChangedHandler;

        private void OnTableNameChanged(EventArgs e)
        {
            if (tableNameChangedHandler != null)
                tableNameChangedHandler(this, e);
        }

        /// <summary>
        /// Backs IRecipe.ColumnDataTypeChanged the same way.
        /// </summary>
        private event EventHandler columnDataTypeChangedHandler;

        private void FireColumnDataTypeChangedEvent()
        {
            if (columnDataTypeChangedHandler != null)
                columnDataTypeChangedHandler(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Only the outermost begin detaches the designer handlers; Interlocked makes the count
        /// update atomic.
        /// </summary>
        private void IncreaseRenameCounter()
        {
            if (Interlocked.Increment(ref this._renameCounter) == 1)
            {
                this.DisableDynamicColumnNames();
            }
        }

        /// <summary>
        /// Handlers are attached again only when the outermost end brings the count back to zero.
        /// </summary>
        private void DecreaseRenameCounter()
        {
            if (Interlocked.Decrement(ref this._renameCounter) == 0)
            {
                this.EnableDynamicColumnNames();
            }
        }

        /// <summary>
        /// Disposes the cached record built by the recipeField property.
        /// </summary>
        private void RemoveReadBackRecipeTable()
        {
            this._recipeTable.DisposeDisposable();
        }

        /// <summary>
        /// Lists each distinct, non-empty data connection in item order, comparing strings with
        /// default ordinal equality.
        /// </summary>
        private IList<string> GetTagsFromRecipes()
        {
            IList<string> tags = new List<string>();

            foreach (IRecipeItem item in this.RecipeItems)
            {
                var dataTag = item.DataConnection;

                if (string.IsNullOrEmpty(dataTag))
                    continue;

                if (tags.Contains(dataTag))
                    continue;

                tags.Add(dataTag);
            }

            return tags;
        }
        #endregion

        /// <summary>
        /// Accepts every component as a sub-item.
        /// </summary>
        protected override bool IsSubItemValid(IComponent component)
        {
            return true;
        }

        /// <summary>
        /// Managed cleanup runs only when disposing; the constructor sets components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                this.RemoveReadBackRecipeTable();
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Next visual sort order for a new item: one past the highest in use.
        /// </summary>
        private int getNextSortOrder()
        {
            return RecipeItems.GetMaxVisualSortOrder() + 1;
        }

        #region DesignerItemBase

        /// <summary>
        /// After the base save, the design-time runtime data is written into the destination
        /// directory.
        /// </summary>
        protected override void Save(string destinationPath, string fileName)
        {
            base.Save(destinationPath, fileName);
            this.saveRecipeRuntimeData(destinationPath);
        }
        /// <summary>
        /// The build output consists of the base files only.
        /// </summary>
        protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            var files = new List<string>();

            files.AddRange(base.GetBuildFiles(sourcePath, fileName, buildTarget));

            return files.ToArray();
        }

        /// <summary>
        /// Path of the runtime data file: the table name plus .bin in the destination directory.
        /// </summary>
        private string getRecipeFilename(string destinationPath)
        {
            return Path.Combine(destinationPath, this.TableName+ ".bin");
        }

        /// <summary>
        /// Serializes each item's name and its recipe data items with protobuf; FileMode.Create
        /// replaces an existing file, and FileShare.None blocks other access while writing.
        /// </summary>
        private void saveRecipeRuntimeData(string destinationPath)
        {
            var protobufRecipeItems = RecipeItems.Select(a => new ProtobufRecipeItem
            {
                RecipeItemName = a.Name,
                RecipeDataItems = a.GetRecipeDataItems().Select(r => new ProtobufRecipeDataItem(r)).ToArray()
            }).ToArray();

            using (Stream recipesDataFile = new FileStream(this.getRecipeFilename(destinationPath), FileMode.Create, FileAccess.Write, FileShare.None))
            {
                Serializer.Serialize(recipesDataFile, protobufRecipeItems);
            }
        }
        #endregion

        /// <summary>
        /// Design-mode handler for RecipeItems changes. An added item invalidates the cached table
        /// and bumps the schema version, and every change raises PropertyChanged and then the base
        /// handling.
        /// </summary>
        protected override void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                this._recipeDataTable = null;
                this.IncreaseSchemaVersion();
            }

            this.FirePropertyChanged(StringResolver.Resolve("", 60309));
            base.OnListChanged(sender, e);
        }

        /// <summary>
        /// Removing a RecipeItem invalidates the cached table and bumps the schema version; other
        /// removed objects are ignored.
        /// </summary>
        private void RecipeItemRemoved(object sender, ObjectEventArgs e)
        {
            if (e.Object is RecipeItem)
            {
                this._recipeDataTable = null;
                this.IncreaseSchemaVersion();
            }
        }

        #region IRecipe

        /// <summary>
        /// The explicit IRecipe members forward to the class members; DebuggerStepThrough keeps the
        /// debugger from stepping into these wrappers.
        /// </summary>
        [DebuggerStepThrough]
        void IRecipe.LoadRecipe(string recipeFieldName)
        {
            LoadRecipe(recipeFieldName);
        }

        Guid IRecipe.Guid
        {
            get { return this.Guid; }
            set { this.Guid = value; }
        }

        string IRecipe.Name
        {
            [DebuggerStepThrough]
            get { return this.Name; }
            [DebuggerStepThrough]
            set { this.Name = value; }
        }

        bool IRecipe.Online
        {
            [DebuggerStepThrough]
            get { return this.Online; }
            [DebuggerStepThrough]
            set { this.Online = value; }
        }

        [DebuggerStepThrough]
        void IRecipe.SaveRecipe(string recipeFieldName)
        {
            SaveRecipe(recipeFieldName);
        }

        string IRecipe.TableName
        {
            [DebuggerStepThrough]
            get { return this.TableName; }
            [DebuggerStepThrough]
            set { this.TableName = value; }
        }

        event EventHandler IRecipe.TableNameChanged
        {
            add { this.tableNameChangedHandler += value; }
            remove { this.tableNameChangedHandler -= value; }
        }

        event EventHandler<LoadedRecipeEventArgs> IRecipe.LoadedRecipe
        {
            add { this._loadedRecipeHandler += value; }
            remove { this._loadedRecipeHandler -= value; }
        }

        event EventHandler IRecipe.ColumnDataTypeChanged
        {
            add { this.columnDataTypeChangedHandler += value; }
            remove { this.columnDataTypeChangedHandler -= value; }
        }

        List<string> IRecipe.ColumnNames
        {
            [DebuggerStepThrough]
            get { return this.ColumnNames; }
        }

        string IRecipe.LoadedRecipeField
        {
            [DebuggerStepThrough]
            get { return this.LoadedRecipeField; }
        }

        /// <summary>
        /// The getter returns a new List copy, so edits to it do not reach FieldNames; the setter
        /// wraps the given list in a new BindingList.
        /// </summary>
        List<string> IRecipe.FieldNames
        {
            [DebuggerStepThrough]
            get { return this.FieldNames.ToList(); }
            [DebuggerStepThrough]
            set { this.FieldNames = new BindingList<string>(value); }
        }

        [DebuggerStepThrough]
        void IRecipe.ChangeColumnDataType(string columnName, BEDATATYPE newDataType)
        {
            // Through the interface the change is never suppressed, so a real type change bumps
            // the schema and raises ColumnDataTypeChanged.
            this.ChangeColumnDataType(columnName, newDataType, false);
        }

        IRecipeItems IRecipe.RecipeItems
        {
            [DebuggerStepThrough]
            get { return this.RecipeItems; }
        }

        [DebuggerStepThrough]
        void IRecipe.AddFieldName(string fieldName, bool addToRecipeItems)
        {
            this.AddFieldName(fieldName, addToRecipeItems);
        }

        /// <summary>
        /// Renames by position, padding FieldNames when the index lies beyond its end.
        /// </summary>
        [DebuggerStepThrough]
        void IRecipe.SetFieldName(int fieldIndex, string fieldName)
        {
            this.renameFieldNameInRecipeItems(fieldIndex, fieldName);
        }

        [DebuggerStepThrough]
        void IRecipe.DeleteRuntimeData(string fieldName)
        {
            this.RemoveFieldNameFromRecipeItems(fieldName);
        }

        [DebuggerStepThrough]
        bool IRecipe.SetNewRuntimeData(string column, string recipeField, object value)
        {
            return this.SetNewRuntimeData(column, recipeField, value);
        }

        /// <summary>
        /// Needs the cached DataTable; without it the row is left unchanged.
        /// </summary>
        [DebuggerStepThrough]
        void IRecipe.UpdateDataRowWithRuntimeData(DataRow row, string fieldName)
        {
            this.copyRecipeItemValuesToRow(row, fieldName, null);
        }

        [DebuggerStepThrough]
        void IRecipe.RenameRecipeFieldsColumn(string oldFieldName, string newFieldName, BEDATATYPE dataType)
        {
            this.ChangeFieldName(oldFieldName, newFieldName, dataType);
        }

        DataTable IRecipe.DataTable
        {
            [DebuggerStepThrough]
            get { return this.DataTable; }
        }

        long IRecipe.SchemaVersion
        {
            get { return this.SchemaVersion; }
            set { this.SchemaVersion = value; }
        }

        long IRecipe.DataVersion
        {
            get { return this.DataVersion; }
            set { this.DataVersion = value; }
        }

        IEnumerable<IStorageColumnType> IRecipe.StorageColumnTypes
        {
            get { return this.StorageColumnTypes; }
        }

        int IRecipe.GetNextVisualSortOrder()
        {
            return this.getNextSortOrder();
        }

        /// <summary>
        /// Clearing the cache makes the next DataTable read rebuild it from the current items and
        /// names.
        /// </summary>
        void IRecipe.RefreshAfterImport()
        {
            this._recipeDataTable = null;
        }

        #endregion

        /// <summary>
        /// Between BeginInit and EndInit the handlers are detached, so restoring properties does
        /// not bump versions or rebuild the table.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            this.IncreaseRenameCounter();
        }

        void ISupportInitialize.EndInit()
        {
            this.DecreaseRenameCounter();
        }

        /// <summary>
        /// Connections of the recipe items, offered to the designer's tag import.
        /// </summary>
        IList<string> IImportDesignerTags.GetTags()
        {
            return this.GetTagsFromRecipes();
        }

        [DebuggerStepThrough]
        void IStartup.Init()
        {
            this.InitStartup();
        }

        /// <summary>
        /// At runtime start, refreshes storage from the design-time data when the versions differ.
        /// </summary>
        [DebuggerStepThrough]
        void IStartup.Run()
        {
            this.RunStartup();
        }
    }
}
