/*
 * Holds an editable copy of a global tag's settings for import and merge, shaped for a property
 * grid. The constructors copy each setting from an IGlobalDataItem, then record one address and
 * one access right per data-item key in two parallel lists. Defaults for size, gain, access right,
 * public flag, array size and the two expressions are read once by the static constructor and
 * applied by the parameterless constructor. The Gain, ArraySize and expression setters fall back
 * to those defaults on zero or null input. GetProperties adds an address entry and an
 * access-rights entry per OPC client controller, and the merge decision starts as CreateNew.
 */
using Core.Api.DataSource;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Extensions.Generics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;



namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    [Category("Import Information")]
    public class DataItemImportInfo : CustomTypeDescriptor, IImportMergeInfo
    {
        /// <summary>
        /// Name of the extended property that ExposureExtenderProvider is asked for when
        /// IsOpcVisible is filled from an existing tag.
        /// </summary>
        private const string ExposurePropertyName = "IsOpcVisible";
        /// <summary>
        /// Format strings for the dynamic property names. GetProperties fills them with a 1-based
        /// controller index, giving "Address1", "Access Rights1" and so on.
        /// </summary>
        private const string AddressPropertyNameFormat = "Address{0}";
        private const string AccessRightsPropertyNameFormat = "Access Rights{0}";

        /// <summary>
        /// Maps an integer key to a data item. The main constructor reads it by keys 0 to Count-1,
        /// and GetProperties hands it to every dynamic descriptor.
        /// </summary>
        private IDictionary<int, IDataItem> dataItems;
        /// <summary>
        /// Parallel lists: entry i in addresses and entry i in accessRights describe the same
        /// data-item key i.
        /// </summary>
        private List<string> addresses;
        private List<AccessRights> accessRights;
        private readonly IGlobalDataItem globalDataItem;
        private double  gain;
        private short arraySize;
        private string txtReadExpression;
        private string  txtWriteExpression;
        private double  offset;
        private bool    logToAuditTrail;
        private AccessRights accessRight;
        private short sizePLC;
        private short qualityIndex;
        private string strDescription;
        private bool    isPublic;
        private string tagName;
        private BEDATATYPE dataType;
        private BEDATATYPE globalDataType;
        private string   strPollGroup;
        private bool     alwaysActive;
        private bool     isNonVolatile;
        /// <summary>
        /// Defaults captured once per process by the static constructor. The instance constructor
        /// and the zero or null fallbacks in the setters reuse them.
        /// </summary>
        private static readonly short StaticDefaultValueHelperSizePLC;
        private static readonly double                   StaticDefaultValueHelperGain;
        private static readonly AccessRights             StaticDefaultValueHelperAccessRight;
        private static readonly short StaticDefaultValueHelperArraySizeStaticDefaultValueHelper;
        private static readonly bool                     StaticDefaultValueHelperIsPublic;
        private static readonly string StaticDefaultValueHelperReadExpression;
        private static readonly string  StaticDefaultValueHelperWriteExpression;
        private VariantValue initalValue;
        private bool? isCfVisible;
        private MergeAction mergeAction;

        static DataItemImportInfo()
        {
            // The null variable only gives the GetDefaultValue extension its GlobalDataItem type.
            // Each lambda selects the property whose default is read.
            GlobalDataItem defaultValueHelper = null;
            StaticDefaultValueHelperIsPublic = defaultValueHelper.GetDefaultValue((GlobalDataItem m) => m.IsPublic);
            StaticDefaultValueHelperAccessRight = defaultValueHelper.GetDefaultValue((GlobalDataItem m) => m.AccessRight);
            StaticDefaultValueHelperSizePLC = defaultValueHelper.GetDefaultValue((GlobalDataItem m) => m.Size);
            StaticDefaultValueHelperArraySizeStaticDefaultValueHelper = defaultValueHelper.GetDefaultValue((GlobalDataItem m) => m.ArraySize);
            StaticDefaultValueHelperGain = defaultValueHelper.GetDefaultValue((GlobalDataItem m) => m.Gain);
            StaticDefaultValueHelperReadExpression = defaultValueHelper.GetDefaultValue((GlobalDataItem m) => m.ReadExpression);
            StaticDefaultValueHelperWriteExpression = defaultValueHelper.GetDefaultValue((GlobalDataItem m) => m.WriteExpression);
        }

        /// <summary>
        /// Starts every instance, including those built by the other constructors through this(),
        /// with the GlobalDataItem defaults. Later assignments then overwrite them.
        /// </summary>
        public DataItemImportInfo()
        {
            this.Size = StaticDefaultValueHelperSizePLC;
            this.Gain = StaticDefaultValueHelperGain;
            this.AccessRight = StaticDefaultValueHelperAccessRight;
            this.IsPublic = StaticDefaultValueHelperIsPublic;
            this.ArraySize = StaticDefaultValueHelperArraySizeStaticDefaultValueHelper;
            this.ReadExpression = StaticDefaultValueHelperReadExpression;
            this.WriteExpression = StaticDefaultValueHelperWriteExpression;
        }

        /// <summary>
        /// Copies each setting from globalDataItem, so the argument must be non-null and must have
        /// a PollGroup. The "IsOpcVisible" extended value must be a bool for the cast to succeed.
        /// </summary>
        public DataItemImportInfo(IGlobalDataItem globalDataItem, IDictionary<int, IDataItem> dataItems) : this()
        {
            this.globalDataItem  = globalDataItem;
            this.dataItems        = dataItems;
            this.Name             = globalDataItem.Name;
            this.DataType         = globalDataItem.DataType;
            this.GlobalDataType = globalDataItem.GlobalDataType;
            this.Size              = globalDataItem.Size;
            this.ArraySize         = globalDataItem.ArraySize;
            this.Offset           = globalDataItem.Offset;
            this.Gain             = globalDataItem.Gain;
            this.IndexRegisterNumber   = globalDataItem.IndexRegisterNumber;
            this.LogToAuditTrail   = globalDataItem.LogToAuditTrail;
            this.AccessRight       = globalDataItem.AccessRight;
            this.Description       = globalDataItem.Description;
            this.IsPublic          = globalDataItem.IsPublic;
            this.ReadExpression    = globalDataItem.ReadExpression;
            this.WriteExpression   = globalDataItem.WriteExpression;
            this.PollGroupName     = globalDataItem.PollGroup.Name;
            this.AlwaysActive      = globalDataItem.AlwaysActive;
            this.NonVolatile       = globalDataItem.NonVolatile;
            this.InitialValue      = globalDataItem.InitialValue;
            // The extended property comes back as object, so it is unboxed to bool and wrapped.
            // Tags copied this way always carry a non-null IsOpcVisible.
            this.IsOpcVisible      = new bool?((bool)ExposureExtenderProvider.GetExtendedPropertyValue(globalDataItem, ExposurePropertyName));
            this.MergeAction       = MergeAction.CreateNew;
            // With no dictionary, Addresses and AccessRights stay empty.
            if (dataItems == null)
                return;
            // Reads dataItems by the loop index, so the keys are expected to run contiguously from
            // 0 to Count-1. Every key yields exactly one entry in each list, keeping them aligned.
            // Example: keys 0 and 1, where only item 1 is in globalDataItem[0].DataItems, give
            // Addresses ["", item 1's ItemID] and AccessRights [None, the tag's right for item 1].
            for (int index = 0; index < dataItems.Count; ++index)
            {
                if (globalDataItem[0].DataItems.Contains(dataItems[index]))
                {
                    this.Addresses.Add(dataItems[index].ItemID);
                    this.AccessRights.Add(globalDataItem.GetAccessRight(dataItems[index]));
                }
                else
                {
                    // An empty address paired with AccessRights.None marks a key whose data item
                    // is not linked to this tag, so the index still matches.
                    this.Addresses.Add("");
                    this.AccessRights.Add(global::Core.Api.DataSource.AccessRights.None);
                }
            }
        }

        /// <summary>
        /// Passes an empty dictionary, so the loop runs zero times and both lists end up empty but
        /// not null.
        /// </summary>
        public DataItemImportInfo(IGlobalDataItem globalDataItem)
            : this(globalDataItem, new Dictionary<int, IDataItem>())
        {
        }

        [Browsable(false)]
        public IDictionary<int, IDataItem> DataItems
        {
            // Created on first read, so callers never get null even after the parameterless
            // constructor.
            get
            {
                if (this.dataItems == null)
                    this.dataItems = new Dictionary<int, IDataItem>();
                return this.dataItems;
            }
        }

        public List<string> Addresses
        {
            get
            {
                // Same lazy creation as DataItems. The setter may still store null, and the next
                // get then replaces it with a new empty list.
                if (this.addresses == null)
                    this.addresses = new List<string>();
                return this.addresses;
            }
            set
            {
                this.addresses = value;
            }
        }

        [Browsable(false)]
        public List<AccessRights> AccessRights
        {
            get
            {
                if (this.accessRights == null)
                    this.accessRights = new List<AccessRights>();
                return this.accessRights;
            }
            set
            {
                this.accessRights = value;
            }
        }

        /// <summary>
        /// Builds a fresh target object on every read. Only an item whose runtime type is exactly
        /// SystemDataItem is recreated as a SystemDataItem, carrying its system tag info name and
        /// initial value. Subclasses, other types and a null source all give a plain
        /// GlobalDataItem.
        /// </summary>
        public GlobalDataItem NewGlobalDataItem
        {
            get
            {
                if (this.globalDataItem == null)
                    return new GlobalDataItem();
                if (this.globalDataItem.GetType() == typeof(SystemDataItem))
                {
                    SystemDataItem globalDataItem = this.globalDataItem as SystemDataItem;
                    return new SystemDataItem(globalDataItem.SystemTagInfoName, globalDataItem.InitialValue);
                }
                return new GlobalDataItem();
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "TagNameToolTip")]
        public string Name
        {
            get
            {
                return this.tagName;
            }
            set
            {
                this.tagName = value;
            }
        }

        [DisplayName("Offset")]
        [HelpDescription(typeof(ProjectImportConstants), "OffsetToolTip")]
        public double Offset
        {
            get
            {
                return this.offset;
            }
            set
            {
                this.offset = value;
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "GainToolTip")]
        public double Gain
        {
            get
            {
                return this.gain;
            }
            set
            {
                // Zero is not kept as a gain. It is swapped for the captured default, so Gain =
                // 0.0 reads back as StaticDefaultValueHelperGain.
                if (value == 0.0)
                    this.gain = StaticDefaultValueHelperGain;
                else
                    this.gain = value;
            }
        }

        [DisplayName("Audit Log")]
        [HelpDescription(typeof(ProjectImportConstants), "AuditLogToolTip")]
        [Category("Audit Trail")]
        public bool LogToAuditTrail
        {
            get
            {
                return this.logToAuditTrail;
            }
            set
            {
                this.logToAuditTrail = value;
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "AccessToolTip")]
        [TypeConverter(typeof(AccessRightsCollectionConverter))]
        public AccessRights AccessRight
        {
            get
            {
                return this.accessRight;
            }
            set
            {
                this.accessRight = value;
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "SizeToolTip")]
        public short Size
        {
            get
            {
                return this.sizePLC;
            }
            set
            {
                this.sizePLC = value;
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "ArraySizeToolTip")]
        public short ArraySize
        {
            get
            {
                return this.arraySize;
            }
            set
            {
                // Zero array size is treated as unset and replaced by the captured default. Any
                // non-zero value, including negative, is stored as given.
                this.arraySize = value == 0 ? StaticDefaultValueHelperArraySizeStaticDefaultValueHelper : value;
            }
        }

        [DisplayName("Index Register Number")]
        [HelpDescription(typeof(ProjectImportConstants), "IrnToolTip")]
        [Category("CF")]
        public short IndexRegisterNumber
        {
            get
            {
                return this.qualityIndex;
            }
            set
            {
                this.qualityIndex = value;
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "DescriptionToolTip")]
        [Description("Specifies the description for the tag.")]
        public string Description
        {
            get
            {
                return this.strDescription;
            }
            set
            {
                this.strDescription = value;
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "PublicToolTip")]
        [DisplayName("Public Tag")]
        public bool IsPublic
        {
            get
            {
                return this.isPublic;
            }
            set
            {
                this.isPublic = value;
            }
        }

        [DisplayName("Read Expression")]
        [HelpDescription(typeof(ProjectImportConstants), "ReadExpressionToolTip")]
        [Category("Value")]
        public string ReadExpression
        {
            get
            {
                return this.txtReadExpression;
            }
            set
            {
                // Null is replaced by the default expression, so the property reads back null only
                // if that default is itself null.
                this.txtReadExpression = value ?? StaticDefaultValueHelperReadExpression;
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "WriteExpressionToolTip")]
        [DisplayName("Write Expression")]
        [Category("Value")]
        public string WriteExpression
        {
            get
            {
                return this.txtWriteExpression;
            }
            set
            {
                // Same null fallback as ReadExpression, using the write-expression default.
                this.txtWriteExpression = value ?? StaticDefaultValueHelperWriteExpression;
            }
        }

        [HelpDescription(typeof(ProjectImportConstants), "TypeToolTip")]
        [Label("Data Type")]
        [TypeConverter(typeof(DataTypesCollectionConverter))]
        public BEDATATYPE DataType
        {
            get
            {
                return this.dataType;
            }
            set
            {
                this.dataType = value;
            }
        }

        [TypeConverter(typeof(DataTypesWithArraysCollectionConverter))]
        [Label("Global Data Type")]
        [HelpDescription(typeof(ProjectImportConstants), "TypeToolTip")]
        [DisplayName("Global Data Type")]
        [ToFixUp]
        [ReadOnly(true)]
        public BEDATATYPE GlobalDataType
        {
            get
            {
                return this.globalDataType;
            }
            set
            {
                this.globalDataType = value;
            }
        }

        [DisplayName("Poll Group")]
        [HelpDescription(typeof(ProjectImportConstants), "PollGroupToolTip")]
        [TypeConverter(typeof(PollingGroupsCollectionConverter))]
        public string PollGroupName
        {
            get
            {
                return this.strPollGroup;
            }
            set
            {
                this.strPollGroup = value;
            }
        }

        [DisplayName("Always Active")]
        [HelpDescription(typeof(ProjectImportConstants), "AlwaysActiveToolTip")]
        public bool AlwaysActive
        {
            get
            {
                return this.alwaysActive;
            }
            set
            {
                this.alwaysActive = value;
            }
        }

        [DisplayName("Non-Volatile")]
        [HelpDescription(typeof(ProjectImportConstants), "NonVolatileToolTip")]
        public bool NonVolatile
        {
            get
            {
                return this.isNonVolatile;
            }
            set
            {
                this.isNonVolatile = value;
            }
        }

        [DisplayName("Initial Value")]
        [HelpDescription(typeof(ProjectImportConstants), "InitialValueToolTip")]
        [Category("Value")]
        public VariantValue InitialValue
        {
            get
            {
                return this.initalValue;
            }
            set
            {
                this.initalValue = value;
            }
        }

        /// <summary>
        /// Nullable. Instances built from an existing tag always set it, while the parameterless
        /// constructor leaves it null.
        /// </summary>
        public bool? IsOpcVisible
        {
            get
            {
                return this.isCfVisible;
            }
            set
            {
                this.isCfVisible = value;
            }
        }

        /// <summary>
        /// Returning this makes property-grid edits, including those through the dynamic
        /// descriptors, target this instance.
        /// </summary>
        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// Passing true to TypeDescriptor.GetProperties skips this custom descriptor and returns
        /// the reflected properties, so this override does not call itself. Only the controller
        /// count is used here, not the controller names. Example: two controllers add Address1,
        /// Access Rights1, Address2 and Access Rights2 after the reflected properties.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties()
        {
            List<PropertyDescriptor> propertyDescriptorList = new List<PropertyDescriptor>(TypeDescriptor.GetProperties((object)this, true).OfType<PropertyDescriptor>());
            List<string> dataSources = GetDataSources();
            for (int index = 0; index < dataSources.Count; ++index)
            {
                string propertyName = string.Format(AddressPropertyNameFormat, index + 1);
                // Passes the dataItems field rather than the DataItems property, so the
                // descriptors see whatever the constructor stored.
                propertyDescriptorList.Add(new DataItemImportInfoPropertyDescriptor(propertyName, this.globalDataItem, this.dataItems));
                propertyName = string.Format(AccessRightsPropertyNameFormat, index + 1);
                propertyDescriptorList.Add(new DataItemImportInfoPropertyDescriptor(propertyName, this.globalDataItem, this.dataItems));
            }
            return new PropertyDescriptorCollection(propertyDescriptorList.ToArray());
        }

        private static List<string> GetDataSources()
        {
            // Resolves the OPC client service from the service container and collects each
            // controller's name. If the service cannot be resolved, the list is empty and
            // GetProperties adds no dynamic entries.
            IOpcClientServiceIde ide = ServiceContainerCF.GetServiceSafe<IOpcClientServiceIde>();
            List<string> stringList = new List<string>();
            if (ide != null)
            {
                foreach (IDataSourceContainer controller in (IEnumerable<IDataSourceContainer>)ide.Controllers)
                    stringList.Add(controller.Name);
            }
            return stringList;
        }

        /// <summary>
        /// Protected and virtual so derived classes can change how the merge decision is stored.
        /// The constructor from an existing tag sets it to CreateNew.
        /// </summary>
        protected virtual MergeAction MergeAction
        {
            get
            {
                return this.mergeAction;
            }
            set
            {
                this.mergeAction = value;
            }
        }

        /// <summary>
        /// The explicit interface member forwards to the virtual property, so an override also
        /// applies when callers use IImportMergeInfo.
        /// </summary>
        MergeAction IImportMergeInfo.MergeAction
        {
            get
            {
                return this.MergeAction;
            }
            set
            {
                this.MergeAction = value;
            }
        }
    }
}
