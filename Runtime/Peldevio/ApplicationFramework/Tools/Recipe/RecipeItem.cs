/*
 * Represents one recipe column bound to a global tag. It keeps the tag's full name, looks the tag
 * up lazily through the global reference service, and derives the data type and numeric range from
 * that tag. A change of data connection rebinds the value property in design mode. When the
 * derived data type changes, the owning recipe is told, and matching tag-added and tag-property
 * events do the same. Value reads the live tag value unless UseInternalValue is set. Per-recipe
 * values live in RecipeDataItems, keyed by recipe title name; they are converted to the data type
 * before storing, and default values are removed instead of stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Core.Component.Api.ComponentModel;
using Core.Api.GlobalReference;
using Core.Api.Utilities;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Storage.Common;
using System.Linq;
using System.Diagnostics;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    /// <summary>
    /// A designer item that acts as one column of a recipe, named by Name, with per-recipe values
    /// kept alongside it.
    /// </summary>
    [PeldevioMenuFilter("Properties")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    public class RecipeItem : ValueConnectionDesignerItemBase, IRecipeItem, IStorableItem
    {
        #region Members

        private string unitName;
        private int numberOfCharacters;
        /// <summary>
        /// Upper bound checked by IsValid; every read of DataType overwrites it with the maximum
        /// for the derived type.
        /// </summary>
        private float maxValue;
        /// <summary>
        /// Lower bound checked by IsValid; every read of DataType overwrites it with the minimum
        /// for the derived type.
        /// </summary>
        private float minValue;
        /// <summary>
        /// Full name of the global data item this column is bound to; empty when unbound.
        /// </summary>
        private string dataConnection;
        /// <summary>
        /// Owning recipe; only stored or returned in design mode, see Recipe.
        /// </summary>
        private IRecipe recipe;
        private string invalidText;
        /// <summary>
        /// Cached tag. It is set on the first lookup that returns non-null, so a failed lookup is
        /// retried on every access.
        /// </summary>
        private IBasicTag dataItem;
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        /// <summary>
        /// Entries of per-recipe values, each identified by RecipeTitleName; created once and
        /// shared with any clone.
        /// </summary>
        private readonly RecipeDataItems recipeDataItems;
        private bool useInternalValue;

        private int visualSortOrder;

        #endregion

        #region Constructors

        /// <summary>
        /// A recipe designer item.
        /// </summary>
        public RecipeItem() : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {

        }

        /// <summary>
        /// Asserts the service is present, then starts with the range of the unknown data type
        /// until DataType is first read.
        /// </summary>
        public RecipeItem(ILazy<IGlobalReferenceService> globalReferenceService) : base(true)
        {
            Assert.IsNotNull(globalReferenceService, "Fail to get global reference service in RecipeItem");

            InitializeComponent();
            unitName = string.Empty;
            maxValue = BEDATATYPEConverter.FloatMaxValue(BEDATATYPE.BE_DATATYPE_UNKNOWN);
            minValue = BEDATATYPEConverter.FloatMinValue(BEDATATYPE.BE_DATATYPE_UNKNOWN);
            dataConnection = string.Empty;
            this.globalReferenceService = globalReferenceService;
            recipeDataItems = new RecipeDataItems();
        }

        #endregion

        /// <summary>
        /// Hidden from the property grid and designer serialization, but still written to project
        /// storage so per-recipe values persist.
        /// </summary>
        [PeldevioBrowsable(false)]
        [ForceProjectSerialization]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public RecipeDataItems RecipeDataItems => recipeDataItems;

        #region Properties

        /// <summary>
        /// Skips the base assignment when the name is unchanged, so an equal name causes no
        /// base-side work.
        /// </summary>
        public override string Name
        {
            get => base.Name;
            set
            {
                if (base.Name == value)
                {
                    return;
                }

                base.Name = value;

            }
        }

        /// <summary>
        /// The setter saves the old data type, rebinds, and calls ChangeColumnDataType only if the
        /// type derived after rebinding differs.
        /// </summary>
        [DefaultValue("")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public override string DataConnection
        {
            get => dataConnection;
            set
            {
                if (dataConnection == value)
                {
                    return;
                }

                // Read before the field changes so the type of the previous connection can be
                // compared with the new one.
                var currentDataType = DataType;

                dataConnection = value;
                // Only binds in design mode; at runtime just the field changes.
                BindValueProperty(dataConnection);

                if (DataType != currentDataType)
                {
                    ChangeColumnDataType();
                }

                FirePropertyChanged("DataConnection");
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override ControlBindingsCollection DataBindings => base.DataBindings;

        /// <summary>
        /// Ignores tags other than the connected one; a newly added matching tag may give the
        /// column its real data type.
        /// </summary>
        protected override void TagAdded(IGlobalDataItem globalDataItem)
        {
            if(DataConnection != globalDataItem.FullName)
            {
                return;
            }
            ChangeColumnDataType();
        }

        protected override void TagPropertyChanged(IGlobalDataItem globalDataItem, string propertyName)
        {
            if (DataConnection != globalDataItem.FullName)
            {
                return;
            }

            // Only data type and runtime connection mode changes can alter the column type; other
            // property changes are ignored.
            if (propertyName == Peldevio.ApplicationFramework.Common.Constants.StringConstants.DataTypeProperty || propertyName == Peldevio.ApplicationFramework.Common.Constants.StringConstants.ConnectionModeRuntimeProperty)
            {
                ChangeColumnDataType();
            }
        }

        /// <summary>
        /// Keeps dataConnection in step when the value binding is edited directly in the bindings
        /// collection.
        /// </summary>
        protected override void ControlBindingsCollectionChanged(CollectionChangeEventArgs changedEventArgs)
        {
            if(IsValuePropertyChanged(changedEventArgs.Element as Binding))
            {
                // Writes the field rather than the property, so the setter's rebinding and change
                // notification do not run again.
                dataConnection = GetBinding(BindableValuePropertyName);
            }

            base.ControlBindingsCollectionChanged(changedEventArgs);
        }

        /// <summary>
        /// Pushes the current ColumnName and DataType to the owning recipe, in design mode only and
        /// only when a recipe is attached.
        /// </summary>
        private void ChangeColumnDataType()
        {
            //This is the way to notify recipe under design-time mode
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            if(recipe != null)
            {
                recipe.ChangeColumnDataType(ColumnName, DataType);
            }
        }

        /// <summary>
        /// Resolves DataConnection to a basic tag on first successful access and then reuses it.
        /// </summary>
        [PeldevioBrowsable(false)]
        public IBasicTag DataItem
        {
            get
            {
                if (dataItem == null)
                {
                    dataItem = globalReferenceService.Value.GetObject<IBasicTag>(DataConnection);
                }

                return dataItem;
            }
        }

        /// <summary>
        /// Only in design mode with a non-empty connection is the item looked up as the broader
        /// global data item base type; otherwise null, so DataType falls back to DataItem.
        /// </summary>
        private IGlobalDataItemBase DataItemWithPredefine
        {
            get
            {
                if (PeldevioDesignerProperties.IsInDesignMode && !string.IsNullOrEmpty(DataConnection))
                {
                    //Make the value type convert in design mode with opc
                    return this.globalReferenceService.Value.GetObject<IGlobalDataItemBase>(DataConnection);
                }

                return null;
            }
        }

        private void BindValueProperty(string globalDataItemFullName)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            SetBinding(globalDataItemFullName, BindableValuePropertyName);
        }

        /// <summary>
        /// A null tag is ignored; otherwise the tag performs its own batch read.
        /// </summary>
        public void BatchRead(IConnectableTag dataItem)
        {
            if (dataItem == null)
            {
                return;
            }
            dataItem.BatchRead();
        }

        /// <summary>
        /// Writes to the tag when there is one, then always stores the value through the Value
        /// setter, which converts it to DataType.
        /// </summary>
        public void BatchWrite(IConnectableTag dataItem, object value)
        {
            //No matter if dataItem is null, we should always set the property direclty.
            if (dataItem != null)
            {
                dataItem.BatchWrite(value);
            }
            Value = value;
        }

        /// <summary>
        /// Prefers the design-mode lookup, then the cached tag, and returns unknown when neither
        /// resolves. Each read also resets minValue and maxValue, and it can look up the
        /// design-mode item twice.
        /// </summary>
        [PeldevioBrowsable(false)]
        public BEDATATYPE DataType
        {
            get
            {
                var dataType = BEDATATYPE.BE_DATATYPE_UNKNOWN;
                if (DataItemWithPredefine != null)
                {
                    dataType = DataItemWithPredefine.GlobalDataTypeOrDataTypeIfDefault;
                }
                else if (DataItem != null)
                {
                    dataType = DataItem.GlobalDataTypeOrDataTypeIfDefault;
                }

                // Any range set earlier through MinValue or MaxValue is replaced here with the
                // full range of the type.
                minValue = BEDATATYPEConverter.FloatMinValue(dataType);
                maxValue = BEDATATYPEConverter.FloatMaxValue(dataType);

                return dataType;
            }
        }

        /// <summary>
        /// A display name for DataType; reading it also resets the value range as a side effect of
        /// DataType.
        /// </summary>
        public string DataTypeFriendlyName
        {
            get
            {
                return BEDATATYPENameConverter.DataTypeToFriendlyName(DataType);
            }
        }

        [PeldevioBrowsable(false)]
        [DefaultValue(0)]
        public int NumberOfCharacters
        {
            get => numberOfCharacters;
            set
            {
                if (numberOfCharacters == value)
                {
                    return;
                }

                numberOfCharacters = value;

                FirePropertyChanged("NumberOfCharacters");
            }
        }

        /// <summary>
        /// Alias of Name. Null or empty values are ignored, so a column can never be renamed to
        /// nothing, and only ColumnName is announced.
        /// </summary>
        [PeldevioBrowsable(false)]
        public string ColumnName
        {
            get => Name;
            set
            {
                if (string.IsNullOrEmpty(value) || Name == value)
                {
                    return;
                }

                Name = value;
                FirePropertyChanged("ColumnName");
            }
        }

        [PeldevioBrowsable(false)]
        [DefaultValue("")]
        public string UnitName
        {
            get => unitName;
            set
            {
                if (unitName == value)
                {
                    return;
                }

                unitName = value;

                FirePropertyChanged("UnitName");
            }

        }

        /// <summary>
        /// Marked for storage persistence; the stored form is the converted primitive value.
        /// </summary>
        [StoragePersist]
        public override object Value
        {
            get
            {
                var rawValue = base.Value;

                // With a resolved tag, the tag's value is returned without type conversion; a
                // VariantValue is unwrapped to its inner value.
                if (!UseInternalValue)
                {
                    var tag = DataItem;
                    if (tag != null)
                    {
                        rawValue = tag.Value;

                        //When the rawValue equals VariantValue, we need to reset this to datatype value.
                        if (rawValue is VariantValue tempValue)
                        {
                            return tempValue.Value;
                        }

                        return rawValue;
                    }
                }

                // Reached when UseInternalValue is set or no tag resolves; the locally stored
                // value is converted to the current DataType.
                return ConvertValueByDataType(rawValue, DataType);
            }
            set
            {
                //According the DesignTimeSerialization, we need to creally make to the primitive type
                var convertedValue = ConvertValueByDataType(value, DataType);
                base.Value = convertedValue;
            }
        }

        /// <summary>
        /// Indicates whether to use the internal value rather than getting the real value from DataSource.
        /// </summary>
        protected virtual bool UseInternalValue
        {
            get => useInternalValue;
            set => useInternalValue = value;
        }

        /// <summary>
        /// Checks whether item value connections are valid for current item.
        /// </summary>
        /// <returns>True if item value connections are valid for the data type represented by the current item - 
        /// false otherwise.</returns>
        public bool IsValid()
        {
            float currentValue;
            DateTime time;

            //If no tag is connected in recipe designer, then recipe can't be saved in design-time.
            if (DataItem == null)
            {
                InvalidText = string.Format(TextsCF.NoTagConnectedToRecipeItem.GetTranslation(), this.Name);
                return false;
            }

            //Make sure the value is convertable
            try
            {
                // A DateTime is compared as its OLE Automation date number, so the range check
                // works on a float for dates too.
                if (Value is DateTime)
                {
                    time = (DateTime)Value;
                    currentValue = Convert.ToSingle(time.ToOADate());
                }
                else
                {
                    currentValue = Convert.ToSingle(Value);
                }
            }
            catch (Exception e)
            {
                // Any conversion failure is caught and reported with the value and the exception
                // message instead of being thrown.
                InvalidText = string.Format(TextsCF.InvalidValueAndException, Value, e.Message);
                return false;
            }

            //Make sure the value is in range
            if (currentValue < MinValue || currentValue > MaxValue)
            {
                InvalidText = string.Format(TextsCF.ValueNotValid, DataConnection, string.Format(TextsCF.MustHaveValueBetween.GetTranslation(), MinValue, MaxValue));
                return false;
            }

            return true;
        }

        [PeldevioBrowsable(false)]
        [DefaultValue(null)]
        public string InvalidText
        {
            get => invalidText;
            set => invalidText = value;
        }

        /// <summary>
        /// The maximum value of the item's value.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public float MaxValue
        {
            get => maxValue;
            // Reading DataType first resets maxValue to the type maximum, and the value is then
            // clamped to it. For example, a value above the type maximum is stored as that
            // maximum.
            set
            {
                float maxPossibleValue = BEDATATYPEConverter.FloatMaxValue(DataType);
                if (value > maxPossibleValue)
                {
                    value = maxPossibleValue;
                }

                maxValue = value;
            }
        }

        /// <summary>
        /// The minimum value of the item's value.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public float MinValue
        {
            get => minValue;
            // Same order as MaxValue: reading DataType resets minValue to the type minimum, and
            // any lower value is raised to that minimum.
            set
            {
                float minPossibleValue = BEDATATYPEConverter.FloatMinValue(DataType);
                if (value < minPossibleValue)
                {
                    value = minPossibleValue;
                }

                minValue = value;
            }
        }

        /// <summary>
        /// Outside design mode the getter returns null and the setter is ignored, so the recipe
        /// link and column type updates exist only in the designer.
        /// </summary>
        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public IRecipe Recipe
        {
            get
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    return null;
                }

                return recipe;
            }
            set
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                {
                    return;
                }

                recipe = value;
            }
        }

        /// <summary>
        /// The recipe serves as the designer parent, which is null at runtime because Recipe
        /// returns null then.
        /// </summary>
        protected override object Parent => Recipe;

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override string DisplayName => Name;

        /// <summary>
        /// No key by default; derived items can supply one for IStorableItem.PrimaryKey.
        /// </summary>
        protected virtual object PrimaryKey => null;
        #endregion

        #region Private Methods

        /// <summary>
        /// For an unknown type, only a VariantValue is unwrapped and any other value passes through
        /// unchanged; known types go to the converter.
        /// </summary>
        private static object ConvertValueByDataType(object value, BEDATATYPE dataType)
        {
            //In case, we bind an predefined tag into a recipe item,
            //we need reference the value by the VariantValue.Value instead of VariantValue
            if (dataType == BEDATATYPE.BE_DATATYPE_UNKNOWN)
            {
                if (value is VariantValue variantValue)
                {
                    return variantValue.Value;
                }

                return value;
            }

            return BEDATATYPEConverter.ConvertValueByBEDATATYPE(value, dataType);
        }

        /// <summary>
        /// Returns the first entry with the given title; later duplicates are never found here.
        /// </summary>
        private IRecipeDataItem FindRecipeDataItemsByRecipeName(string recipeTitleName)
        {
            return RecipeDataItems.FirstOrDefault(r => r.RecipeTitleName == recipeTitleName);
        }

        private IRecipeDataItem CreateDataItem(string recipeTitleName)
        {
            var newItem = new RecipeDataItem(recipeTitleName);
            RecipeDataItems.Add(newItem);
            return newItem;
        }

        private void RemoveRuntimeData(string recipeTitleName)
        {
            // Matches are copied to a list first so that removing them does not modify the
            // collection while it is being enumerated.
            foreach (var item in RecipeDataItems.Where(r => r.RecipeTitleName == recipeTitleName).ToList())
            {
                RecipeDataItems.Remove(item);
            }
        }

        private void RenameRuntimeData(string currentName, string newName)
        {
            // Renames every matching entry and does not check whether newName already exists, so
            // entries with the same title can result.
            foreach (var item in RecipeDataItems.Where(r => r.RecipeTitleName == currentName))
            {
                item.RecipeTitleName = newName;
            }
        }

        private void SetRuntimeData(string recipeTitleName, object value)
        {
            SetRuntimeData(recipeTitleName, value, DataType);
        }

        /// <summary>
        /// Default values remove the recipe's entry instead of storing it, and this path raises no
        /// change notification. Other values are converted, then written to the existing entry or
        /// to a new one, and RecipeDataItems is announced.
        /// </summary>
        private void SetRuntimeData(string recipeTitleName, object value, BEDATATYPE dataType)
        {
            //if it is default value, we need to remove it from Dictionary
            //the default property value doesn't have to be serialized
            if (IsDefaultValue(value))
            {
                RemoveRuntimeData(recipeTitleName);
                return;
            }

            var convertedValue = BEDATATYPEConverter.ConvertValueByBEDATATYPE(value, dataType, true);
            (FindRecipeDataItemsByRecipeName(recipeTitleName) ?? CreateDataItem(recipeTitleName)).RuntimeData = convertedValue;
            FirePropertyChanged("RecipeDataItems");
        }

        private object GetRuntimeData(string recipeTitleName)
        {
            var item = FindRecipeDataItemsByRecipeName(recipeTitleName);
            if (item == null)
            {
                return null;
            }
            return item.RuntimeData;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without affecting the stored entries.
        /// </summary>
        private IList<IRecipeDataItem> GetRecipeDataItems()
        {
            return new List<IRecipeDataItem>(RecipeDataItems);
        }

        /// <summary>
        /// Clears the entries first. With allowSaveTheLastValue, each value goes through
        /// SetRuntimeData: defaults are dropped, values are converted to the current DataType, and
        /// equal titles merge into one entry holding the last value. Otherwise the entries are
        /// added as given.
        /// </summary>
        private void SetRecipeDataItems(IEnumerable<IRecipeDataItem> value, bool allowSaveTheLastValue)
        {
            RecipeDataItems.Clear();

            if (allowSaveTheLastValue)
            {
                foreach (var item in value)
                {
                    SetRuntimeData(item.RecipeTitleName, item.RuntimeData);
                }
            }
            else
            {
                RecipeDataItems.AddRange(value);
            }
        }

        /// <summary>
        /// Zero numbers of the listed integer and floating types, false and the empty string count
        /// as default. A null value makes GetType throw, the catch swallows it and false is
        /// returned. Types not listed, such as decimal, byte or DateTime, are never default, so a
        /// byte 0 is stored.
        /// </summary>
        private static bool IsDefaultValue(object value)
        {
            try
            {
                var t = value.GetType();
                if (t == typeof(short) || t == typeof(int) || t == typeof(long))
                {
                    return Convert.ToInt64(value) == 0;
                }
                if (t == typeof(ushort) || t == typeof(uint) || t == typeof(ulong))
                {
                    return Convert.ToUInt64(value) == 0;
                }
                if (t == typeof(bool))
                {
                    return !Convert.ToBoolean(value);
                }
                if (t == typeof(string))
                {
                    return Convert.ToString(value) == string.Empty;
                }
                if (t == typeof(float))
                {
                    return Convert.ToSingle(value).Equals(0f);
                }
                if (t == typeof(double))
                {
                    return Convert.ToDouble(value).Equals(0d);
                }
            }
            catch { }
            return false;
        }
        #endregion

        #region IDispose Implementation

        /// <summary>
        /// Container created in InitializeComponent and disposed with the item.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Disposes the container only on explicit disposal, then always lets the base class clean
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region ICloneable Implementation

        /// <summary>
        /// A shallow copy: the clone shares recipeDataItems, the service, the cached tag and the
        /// recipe link with the original.
        /// </summary>
        protected virtual object Clone()
        {
            return MemberwiseClone();
        }

        #endregion

        #region IStorableItem

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public int VisualSortOrder
        {
            get { return visualSortOrder; }
            set { visualSortOrder = value; }
        }

        /// <summary>
        /// Storage uses the column name as the table name.
        /// </summary>
        string IStorableItem.TableName => ColumnName;

        object IStorableItem.PrimaryKey
        {
            [DebuggerStepThrough]
            get { return PrimaryKey; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Explicit IDisposable delegates to the base Dispose().
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region IRecipeItem Members

        /// <summary>
        /// The interface members below forward to the class members, so interface callers go
        /// through the same checks, design-mode rules and notifications.
        /// </summary>
        string IRecipeItem.Name
        {
            get { return Name; }
            set { Name = value; }
        }

        string IRecipeItem.DataConnection
        {
            get { return DataConnection; }
            set { DataConnection = value; }
        }

        string IRecipeItem.ColumnName
        {
            get { return ColumnName; }
            set { ColumnName = value; }
        }

        IRecipe IRecipeItem.Recipe
        {
            get { return Recipe; }
            set { Recipe = value; }
        }

        /// <summary>
        /// Lets recipe code switch between the live tag value and the stored value, even though the
        /// class property is protected.
        /// </summary>
        bool IRecipeItem.UseInternalValue
        {
            get { return UseInternalValue; }
            set { UseInternalValue = value; }
        }

        IList<IRecipeDataItem> IRecipeItem.GetRecipeDataItems()
        {
            return GetRecipeDataItems();
        }

        void IRecipeItem.SetRecipeDataItems(IEnumerable<IRecipeDataItem> value, bool allowSaveTheLastValue)
        {
            SetRecipeDataItems(value, allowSaveTheLastValue);
        }

        void IRecipeItem.SetRuntimeData(string recipeTitleName, object value)
        {
            SetRuntimeData(recipeTitleName, value);
        }

        void IRecipeItem.SetRuntimeData(string recipeTitleName, object value, BEDATATYPE dataType)
        {
            SetRuntimeData(recipeTitleName, value, dataType);
        }

        object IRecipeItem.GetRuntimeData(string recipeTitleName)
        {
            return GetRuntimeData(recipeTitleName);
        }

        void IRecipeItem.RenameRuntimeData(string currentName, string newName)
        {
            RenameRuntimeData(currentName, newName);
        }

        int IRecipeItem.VisualSortOrder
        {
            get
            {
                return VisualSortOrder;
            }
            set
            {
                VisualSortOrder = value;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns the shallow copy made by the virtual Clone, so derived items can change cloning.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion
    }
}
