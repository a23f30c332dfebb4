using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Attributes;
using Core.Api.DataSource;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ToolsCF;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    [Peldevio.ApplicationFramework.Attributes.CodeGeneration(Peldevio.ApplicationFramework.Attributes.CodeGenerationAttribute.MemberAccess.Private)]
    [global::Peldevio.ApplicationFramework.Attributes.OverrideInstanceDescriptorOnXmlSerialization]
    [PeldevioMenuFilter("Properties")]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.OpcClient.DataItemTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class DataItem : DataItemBase, IDataItem, IDataItemBase, IComponent, IDisposable, INotifyPropertyChanged, IValue, INamedItem, IName, ISupportInitialize
    {
        public const short OPCQUALITYMASK = 0xc0;
        public const short OPCQUALITYUNCERTAIN = 0x40;
        public const short OPCQUALITYGOOD = 0xc0;
        public const short OPCQUALITYBAD = 0x0;

        private const int DefaultUpdateRateConst = 500;
        private string itemID;
        private bool connected;

        private VariantValue currentValue;
        private IDataSourceContainer dataSourceContainer;
        private bool active;
        private VariantValue setPointValue;
        private VariantValue overridingValue; 
        private int beDataItemCookie;
        private readonly object eventLockObj = new object();
        private readonly object setValueLockObj = new object();
        private int updateRate;
        private string detectedDataTypeItemName;
        private EventHandler<ValueChangedEventArgs> qualityChangeEvent;
        private EventHandler<ValueChangedEventArgs> valueChangedEvent;
        private EventHandler<ValueChangedEventArgs> valueChangeOrErrorEvent;
        private EventHandler<ValueChangedEventArgs> setpointValueChangeEvent;
        EventHandler valueOn;
        EventHandler valueOff;
        private BEACTIVETYPE? savedActiveState;
        private DataQuality lastQuality;
        private BEDATATYPE? dataType;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DataItem));

        bool preventDuplicateEvents;
        
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        public DataItem()
        {
            updateRate = DefaultUpdateRate;
            PreventDuplicateEvents = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        /// <param name="name">Logical name of the data item.</param>
        /// <param name="itemID">OPC/UADAU data item name.</param>
        /// <param name="dataType">Data item type.</param>
        /// <param name="size">Data item size.</param>
        /// <param name="offset">Data item offset.</param>
        /// <param name="gain">Data item gain.</param>
        public DataItem( string name, string itemID, BEDATATYPE dataType, short size, double offset, double gain )
            : base( name, dataType, size, offset, gain )
        {
            this.itemID = itemID;
            updateRate = DefaultUpdateRate;
            PreventDuplicateEvents = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        /// <param name="name">Logical name of the data item.</param>
        /// <param name="itemID">OPC/UADAU data item name.</param>
        /// <param name="dataType">Data item type.</param>
        /// <param name="size">Data item size.</param>
        /// <param name="offset">Data item offset.</param>
        /// <param name="gain">Data item gain.</param>
        /// <param name="indexRegisterNumber">Data item index regiser.</param>
        /// <param name="logToAuditTrail">LogToAuditTrail option.</param>
        public DataItem(string name, string itemID, BEDATATYPE dataType, short size, double offset,
            double gain, short indexRegisterNumber, bool logToAuditTrail)
            : base(name, dataType, size, offset, gain, indexRegisterNumber, logToAuditTrail)
        {
            this.itemID = itemID;
            updateRate = DefaultUpdateRate;
            PreventDuplicateEvents = true;
        }
        #endregion Constructors

        /// <summary>
        /// Gets the default updaterate const. 
        /// </summary>
        public static int DefaultUpdateRate
        {
            get
            {
                return DefaultUpdateRateConst;
            }
        }

        /// <summary>
        /// Gets or sets name of the data item.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [SupportMultiEdit(false)]
        public override string Name {
            get {
                return base.Name;
            }
            set {
                base.Name = value;
            }
        }

        /// <summary>
        /// Gets the name of the controller, the dataitem is attached to
        /// </summary>
        protected override string ControllerName {
            get { return DataSourceContainer.Name; }
        }

        public override event EventHandler ValueOn {
            add {
                lock(eventLockObj) {
                    valueOn += value;
                }
            }

            remove {
                lock(eventLockObj) {
                    valueOn -= value;
                }
            }
        }

        public override event EventHandler ValueOff {
            add {
                lock(eventLockObj) {
                    valueOff += value;
                }
            }

            remove {
                lock(eventLockObj) {
                    valueOff -= value;
                }
            }
        }

        public override event EventHandler<ValueChangedEventArgs> ValueChangeOrError {
            add {
                lock(eventLockObj) {
                    valueChangeOrErrorEvent += value;
                }
            }

            remove {
                lock(eventLockObj) {
                    valueChangeOrErrorEvent -= value;
                }
            }
        }
            
        protected override event EventHandler<ValueChangedEventArgs> QualityChange {
            add {
                lock(eventLockObj) {
                    qualityChangeEvent += value;
                }
            }

            remove {
                lock(eventLockObj) {
                    qualityChangeEvent -= value;
                }
            }
        }

        protected virtual event EventHandler<ValueChangedEventArgs> ValueChange {
            add {
                lock(eventLockObj) {
                    valueChangedEvent += value;
                }
            }

            remove {
                lock(eventLockObj) {
                    valueChangedEvent -= value;
                }
            }
        }

        protected virtual event EventHandler<ValueChangedEventArgs> SetpointValueChange {
            add {
                lock(eventLockObj) {
                    setpointValueChangeEvent += value;
                }
            }
            
            remove {
                lock(eventLockObj) {
                    setpointValueChangeEvent -= value;
                }
            }
        }

        /// <summary>
        /// Gets a reference to the instance of the DataSource
        /// </summary>
        protected virtual IDataItemDataSource DataSource {
            get {
                if (DataSourceContainer == null) {
                    return null;
                }

                return DataSourceContainer.DataSource;
            }
        }
        
        /// <summary>
        /// Gets or sets a name for display.
        /// </summary>
        /// <value>
        /// The name for display.
        /// </value>
        public override string DisplayName {
            get {
                return ItemID;
            }

            set {
                //Do nothing
            }
        }

        /// <summary>
        /// Gets or sets name of the OPC/UADAU data item.
        /// </summary>
        /// <value>
        /// The name of the OPC/UADAU data item.
        /// </value>
        [ForceProjectSerialization]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [DefaultValue("")]
        public string ItemID {
            get {
                return itemID;
            }

            set {
                string newItemName = string.Empty;

                if (IsStartingUp ||
                    (DataSource == null) ||
                    (!DataSourceContainer.IsControllerAccessible) ||
                    (DataSource.ValidateIO(value, out newItemName))) {
                    itemID = value;

                    if (!string.IsNullOrEmpty(newItemName)) {
                        itemID = newItemName;
                    }

                    //Ignore Exception for now. User can solve the problem after by entering a new name or changing the ItemDataCode
                    try {
                        connected = AddToCf(true);
                    }
                    catch (Exception exception) {
                        log.Error(string.Format(TextsCF.FailedToAddDataItemToCF, Name, ItemID), exception);
                    }

                    FirePropertyChanged("ItemID");
                } else {
                    throw new ArgumentException(string.Format(TextsCF.ItemIDIsInvalid, value));
                }
            }
        }

        /// <summary>
        /// Gets or sets type of the OPC/UADAU data item.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        /// <exception cref="System.ArgumentException">
        /// If the data item is connected to the CF and the value is not equal to the CF's data type.
        /// <br/>
        /// If the CF is connected but the DataType could not be set in the CF.
        /// </exception>
        public override BEDATATYPE DataType {
            get {
                if(IsValidDevice) {
                    try {
                        if(Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode || !dataType.HasValue) {
                            dataType = DataSource.GetDataType(BeDataItemCookie);
                        }

                        return dataType.Value;
                    }
                    catch(Exception) {
                        return base.DataType;
                    }
                }

                return base.DataType;
            }

            set {
                try {
                    if(base.DataType == value) {
                        return;
                    }

                    base.DataType = value;

                    if(IsValidDevice) {
                        DataSource.SetDataType(BeDataItemCookie, value);
                        dataType = value;
                    }
                }
                catch(ArgumentException) {
                    throw;
                }
                catch(Exception) {
                    throw new ArgumentException(UATexts.TypeOfDataItemNotSupportedByCF);
                }

                if(IsValidDevice) {
                    if(DataSource.GetDataType(BeDataItemCookie) != value) {
                        throw new ArgumentException(UATexts.TypeOfDataItemNotSupportedByCF);
                    }
                }
            }
        }

        public bool IsValidDevice {
            get {
                if (DataSource != null) {
                    return DataSource.IsValidDevice(BeDataItemCookie);
                }
                return BeDataItemCookie != 0;
            }
        }

        /// <summary>
        /// Gets or sets the active type of the data item.
        /// </summary>
        /// <value>
        /// The active.
        /// </value>
        [DefaultValue(BEACTIVETYPE.BE_ACTIVETYPE_BOTH)]
        public BEACTIVETYPE Active {
            get {
               
                if(IsValidDevice) {
                    try {
                        return DataSource.GetActive(BeDataItemCookie);
                    }
                    catch(Exception ) {
                    }
                }

                return BEACTIVETYPE.BE_ACTIVETYPE_DISABLE;
            }
            
            set {
                if (IsValidDevice && IsOfflineWriteMode) {
                    DataSource.SetActive(BeDataItemCookie, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this data item is managed in offline mode.
        /// </summary>
        /// <value>
        /// <c>true</c> if offline; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public override bool Offline {
            get {
                if (IsValidDevice) {
                    try {
                        return DataSource.GetOffline(BeDataItemCookie);
                    }
                    catch(Exception ) {
                    }
                }

                return false;
            }

            set {
                if (IsValidDevice) {
                    DataSource.SetOffline(BeDataItemCookie, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the active state of the data item.
        /// </summary>
        /// <value>
        /// The active state.
        /// </value>
        protected virtual BEACTIVETYPE ActiveState {
            get
            {
                if (OwnedByContainer || !IsValidDevice)
                {
                    SetActiveFlag(BEACTIVETYPE.BE_ACTIVETYPE_DISABLE);
                    return BEACTIVETYPE.BE_ACTIVETYPE_DISABLE;
                }

                try {
                    return DataSource.GetActive(BeDataItemCookie);
                }
                catch (Exception ) {
                }

                return BEACTIVETYPE.BE_ACTIVETYPE_DISABLE;
            }

            set {
                savedActiveState = value;

                if (OwnedByContainer || BeDataItemCookie == 0)
                {
                    return;
                }

                dataSourceContainer.SetActiveState(this, value);
            }
        }

        /// <summary>
        /// Gets the indicator that the PreventDuplicateEvents flag is set.
        /// </summary>
        protected virtual bool PreventDuplicateEvents {
            get {
                return preventDuplicateEvents;
            }

            set {
                preventDuplicateEvents = value;
            }
        }

        /// <summary>
        /// Gets the value of ActiveState which was saved to be set later. The actual set is done when the BeDataItemCookie has a value.
        /// This is in an effort to set ActiveState as early as possible while dataitem is under initialization. 
        /// When set is done earlier, it will be ready at the actual start of the dataitem. 
        /// This handles the problem of dataitem missing a value change if the actual data is obtained as soon as an update is notified.
        /// If not yet set, will return the ActiveState fetched via CF.
        /// </summary>
        public BEACTIVETYPE SavedActiveState {
            get {
                if(savedActiveState.HasValue) {
                    return savedActiveState.Value;
                } else {
                    return ActiveState;
                }
            }
        }

        internal void SetActiveFlag(BEACTIVETYPE value)
        {
            active = value != BEACTIVETYPE.BE_ACTIVETYPE_DISABLE;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is starting up. Set during BeginInit() and cleared in EndInit().
        /// </summary>
        /// <value>
        /// <c>true</c> if starting up; otherwise, <c>false</c>.
        /// </value>
        private bool IsStartingUp {
            get;
            set;
        }

        protected virtual bool IsActive {
            get {
                return active;
            }
        }

        protected virtual IDataSourceContainer DataSourceContainer {
            get {
                return dataSourceContainer;
            }

            set {
                //unlink from old controller first
                ReleaseDataItemBeDataItemCookie();
                dataSourceContainer = value;

                try {
                    connected = AddToCf(true);
                }
                catch(Exception ) {
                    log.WarnFormat(CoreTexts.FailedToConnectDataItem, Name);
                }
            }
        }

        /// <summary>
        /// Indicates whether the DataItem instance is owned by a Container
        /// </summary>
        private bool OwnedByContainer {
            get { return (Site != null); }
        }

        private bool DesignerMode
        {
            get { return !Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode && (PeldevioApplication.IsInDataSourceSimulationMode || Offline); }
        }

        private bool IsOfflineWriteMode
        {
            get
            {
                return Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode
                    || (DataSourceContainer != null && DataSourceContainer.IsControllerConnected);
            }
        }

        /// <summary>
        /// Gets the be data item cookie.  Null if it does not exist.
        /// </summary>
        protected virtual int BeDataItemCookie {
            get {
                return beDataItemCookie;
            }

            set {
                beDataItemCookie = value;
                connected = beDataItemCookie != 0;
            }
        }

        /// <summary>
        /// Registers the data item in the Communication Foundation; if it is not already there.
        /// </summary>
        /// <param name="acceptDetectedDataType">
        /// Set to 'true' if the detected data type of the dataitem should be accepted.
        /// </param>
        /// <returns>True if the init succeeded. False otherwise.</returns>
        private bool AddToCf(bool acceptDetectedDataType) {
            if (!Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode) {
                return true;
            }

            if (IsStartingUp) {
                return false;
            }

            ReleaseDataItemBeDataItemCookie();

            //include here all checks that stop early
            if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(itemID) || (DataSource == null) || dataSourceContainer.Initializing) {
                return false;
            }

            string itemName;
            try {
                itemName = ItemID;

                if (!DataSource.ValidateIO(ItemID, out itemName)) {
                    throw new ArgumentException(TextsCF.FailedToAddDataitem);
                }

                itemID = itemName;

                if (dataSourceContainer.IsControllerAccessible) {
                    BeDataItemCookie = DataSource.AddDataItem(Name, ref itemName, IndexRegisterNumber, UpdateRate, Size, DataType, 1d, 0d);

                    // only detect and apply the default data type once per item name
                    BEDATATYPE detectedDataType;
                    if (acceptDetectedDataType && DataSource.GetDefaultDataType(itemName, out detectedDataType) && itemName != detectedDataTypeItemName) {
                        detectedDataTypeItemName = itemName;
                        DataType = detectedDataType;
                    }

                    //provide dataType if given by CF
                    DataType = DataSource.GetDataType(BeDataItemCookie);
                }
            }
            catch(Exception ex) {
                string warning = string.Format(TextsCF.FailedToAddDataItemToCF, ItemID);
                log.Warn(warning, ex);
                throw new ArgumentException(TextsCF.FailedToAddDataitem, ex);
            }

            if (BeDataItemCookie != 0) {
                DataSourceContainer.AddDataItem(BeDataItemCookie, this);
            }
            return true;
        }

        private void FireValueOn() {
            if(valueOn != null) {
                valueOn(this, EventArgs.Empty);
            }
        }

        private void FireValueOff() {
            if(valueOff != null) {
                valueOff(this, EventArgs.Empty);
            }
        }

        private void FireSetpointValueChange(VariantValue variantValue) {
            if(setpointValueChangeEvent != null) {
                setpointValueChangeEvent(this, new ValueChangedEventArgs(variantValue));
            }
        }

        private void FireValueChange(VariantValue variantValue) {
            if(valueChangedEvent != null) {
                valueChangedEvent(this, new ValueChangedEventArgs(variantValue));
            }
        }

        private void FireValueChangeError(VariantValue variantValue) {
            if (valueChangeOrErrorEvent != null) {
                valueChangeOrErrorEvent(this, new ValueChangedEventArgs(variantValue));
            }
        }

        private void FireQualityChange(VariantValue variantValue) {
            if(qualityChangeEvent == null) {
                return;
            }

            qualityChangeEvent(this, new ValueChangedEventArgs(variantValue));
        }

        private void ReleaseDataItemBeDataItemCookie() {
            //Do nothing if not yet configured
            if (DataSource == null || BeDataItemCookie == 0) {
                return;
            }

            DataSource.Remove(BeDataItemCookie);
            DataSourceContainer.RemoveDataItem(BeDataItemCookie);
            BeDataItemCookie = 0;
        }

        #region Protected methods

        /// <summary>
        /// Sets the new data item value and quality.
        /// </summary>
        protected virtual void SetValueSilent(object value, DataQuality quality) {
            SetValue(value, quality);
        }

        private void SetValue(object value, DataQuality qualityValue) {
            if (value == null) {
                throw new ArgumentNullException("value");
            }

            VariantValue newValue = null;
            VariantValue oldValue = null;
            bool qualityChanged = false;
            bool valueChanged = false;

            lock (setValueLockObj) {
                oldValue = CurrentValue;
                newValue = ValidateValue(ConvertToVariantValue(value), qualityValue);
                qualityChanged = qualityValue != lastQuality;
                valueChanged = !PreventDuplicateEvents || !newValue.EqualsWithQuality(oldValue);

                if (valueChanged) {
                    lastQuality = qualityValue;
                    CurrentValue = newValue;
                }
            }

            if (valueChanged) {
                RaiseEvents(oldValue, newValue, qualityChanged);
            } else {
                RaiseSetpointEvent(oldValue);
            }
        }

        private void RaiseSetpointEvent(VariantValue oldValue)
        {
            if (OverridingValueExists) {
                if (!oldValue.Equals(OverridingValue)) {
                    SetOverridingValue(oldValue);
                }
            }
        }

        private void RaiseEvents(VariantValue oldValue, VariantValue newValue, bool qualityChanged) {
            if (qualityChanged) {
                FireQualityChange(newValue);
            } else {
                FireValueChange(newValue);
            }

            FireValueChangeError(newValue);

            SetValueChangeEvents(oldValue, newValue);
        }

        private void SetValueChangeEvents(VariantValue oldValue, VariantValue newValue) {
            if (oldValue == null || !oldValue.IsInteger || !newValue.IsInteger) {
                return;
            }

            long oldInt = Convert.ToInt64(oldValue.Value);
            long newInt = Convert.ToInt64(newValue.Value);

            if (oldInt.Equals(0L) && !newInt.Equals(0L)) {
                FireValueOn();
                return;
            }

            if (!oldInt.Equals(0L) && newInt.Equals(0L)) {
                FireValueOff();
            }
        }

        private VariantValue ConvertToVariantValue(object value) {
            return BEDATATYPEConverter.ConvertToVariantValue(value, DataType);
        }
        #endregion

        #region Private methods

        private bool IsOfflineReadMode {
            get
            {
                return !OwnedByContainer && IsValidDevice && (!IsActive);
            }
        }

        private bool HasValueChanged(VariantValue value) {
            return (setPointValue == null) || (!IsEqual(setPointValue, value)) || StateEquals (value);
        }

        private bool StateEquals (VariantValue value) {
            return setPointValue.Quality == DataQuality.Bad &&
                   value.Quality == DataQuality.Good &&
                   setPointValue.Equals(new VariantValue(0)) &&
                   value.Equals(new VariantValue(0));
        }

        private VariantValue CurrentValue {
            get {
                return currentValue;
            }

            set {
                currentValue = value;
                setPointValue = value;
                OverridingValue = null;
            }
        }

        private VariantValue OverridingValue {
            get {
                return overridingValue;
            }

            set {
                overridingValue = value;
                if (value != null) {
                    setPointValue = value;
                    FireSetpointValueChange (value);
                }
            }
        }

        private bool OverridingValueExists {
            get {
                return overridingValue != null;
            }
        }

        #endregion

        /// <summary>
        /// Gets the value of this data item.
        /// When the data item is not owned by a container, is connected and not active, the value is read from the data source.
        /// Otherwise, the locally buffered value is returned.
        /// </summary>
        /// <value>
        /// The value of the data item.
        /// </value>
        public override VariantValue Value {
            get {
                if (IsOfflineReadMode) {
                    try {
                        var offlineValue = ConvertToVariantValue(DataSource.GetValue(BeDataItemCookie));
                        offlineValue.Quality = Quality;
                        return offlineValue;
                    }
                    catch (Exception) {
                        //This could have happened because CF is unavailable. No need to log it.
                    }
                }

                return CurrentValue;
            }

            set {
                //Write value to overriding buffer when client is offline and to the CF when ControllerOnline
                TryWriteValue(value);
            }
        }

        private void TryWriteValue(VariantValue value, bool forceWrite = false) {
            if (!forceWrite && !HasValueChanged(value)) {
                return;
            }

            if (!IsOfflineWriteMode) {
                throw new ArgumentException(string.Format(TextsCF.IsNotConnected, this.DataSourceContainer.Name));
            }

            TryWriteOfflineValue (value);
            if (OwnedByContainer || !IsValidDevice) {
                FireValueChange(CurrentValue);
                FireValueChangeError(CurrentValue);
                return;
            }

            setPointValue = value;
            object cfValue = value != null ? value.Value : null;

            bool quality = !Offline & forceWrite;
            WriteValueToCf(quality, cfValue);
        }

        private void SetOverridingValue(VariantValue value) {
            if(setpointValueChangeEvent == null) {
                OverridingValue = null;
            }
            else if (lastQuality == DataQuality.Good || DesignerMode) {
                OverridingValue = new VariantValue(value, DataQuality.Good);
            }
        }

        private void TryWriteOfflineValue(VariantValue value) {
            if (DesignerMode) {
                WriteOfflineValue(value);
            }
        }

        private void WriteOfflineValue(VariantValue value) {
            if (lastQuality == DataQuality.Good || DesignerMode) {
                SetValue(value, DataQuality.Good);
            }
        }

        private void InitializeStartUpValue()
        {
            VariantValue startUpValue = GetStartUpValue();
            CurrentValue = startUpValue;
            lastQuality = startUpValue.Quality;
        }

        private void WriteValueToCf(bool quality, object cfValue) {
            if (quality) {
                DataSource.Write(BeDataItemCookie, cfValue);
                return;
            }

            DataSource.SetValue(BeDataItemCookie, cfValue);
        }

        /// <summary>
        /// Read data item value from SPS or simulation network.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public void Read() {
            if(OwnedByContainer) {
                return;
            }

            if(!IsValidDevice || !IsOfflineWriteMode) {
                return;
            }

            try {
                DataSource.Read(BeDataItemCookie);
            }
            catch(Exception exception) {
                log.Error(TextsCF.ReadFromControllerInCodeFailed, exception);
            }
        }

        /// <summary> Inverts the old value. </summary>
        protected override void Toggle()
        {
            VariantValue newValue = new VariantValue(CurrentValue.Double == 0 ? 1 : 0);

            if (DesignerMode)
            {
                TryWriteValue(newValue);
                return;
            }

            if (IsValidDevice && IsOfflineWriteMode) {
                TryWriteOfflineValue(newValue);
                DataSource.Toggle(this.BeDataItemCookie);
            }
        }

        /// <summary>
        /// Increment the track value 'old deltaValue'
        /// </summary>
        /// <param name="deltaValue">The size of the increment</param>
        protected override void IncrementAnalogValue(VariantValue deltaValue)
        {
            var newValue = new VariantValue(CurrentValue.Double + deltaValue.Double);

            if (DesignerMode)
            {
                TryWriteValue(newValue);
                return;
            }

            if (IsValidDevice && IsOfflineWriteMode) {
                TryWriteOfflineValue(newValue);
                DataSource.IncrementAnalogValue(this.BeDataItemCookie, deltaValue);
            }
        }

        /// <summary>
        /// Determines whether the specified firstValue is equal to secondValue.
        /// </summary>
        /// <param name="firstValue">Dataitem value.</param>
        /// <param name="secondValue">Incoming value.</param>
        /// <returns>True if the values are equal; otherwise, false.</returns>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public bool IsEqual(object firstValue, object secondValue) {
            if (firstValue == null) {
                if (secondValue == null) {
                    return true;
                }
            }

            if (firstValue == null || secondValue == null) {
                return false;
            }

            var oldValue = new VariantValue(firstValue);
            var retVal = false;

            try {
                retVal = oldValue.Equals(secondValue);
            }
            catch (Exception ex) {
                log.Debug("Exception when comparing DataItem values.", ex);
                return false;
            }

            return retVal;
        }

        /// <summary>
        /// Validates the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The validated value.</returns>
        protected virtual object ValidateValue(object value) {
            VariantValue variantValue = (value is VariantValue)
                ? (VariantValue)value : new VariantValue(value);
            return ValidateValue(variantValue).Value;
        }

        /// <summary>
        /// Validates the value and adds quality to value, if specified.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="quality">Quality of value</param>
        /// <returns>The validated value.</returns>
        protected virtual VariantValue ValidateValue(VariantValue value, DataQuality quality = DataQuality.Unknown) {
            return (value == null || value.Value == null) ? value : new VariantValue(BEDATATYPEConverter.ConvertValueByBEDATATYPE(value.Value, DataType), quality);
        }

        /// <summary>
        /// Performs as BeginRead, but does not wait for a reply.
        /// </summary>
        protected void BatchRead() {
            if (!IsValidDevice) {
                return;
            }

            try {
                DataSource.BatchRead(BeDataItemCookie);
            }
            catch (Exception) {
                //ignore exceptions during batch read
            }
        }

        /// <summary>
        /// Performs as BeginWrite, but does not wait for a reply.
        /// </summary>
        /// <param name="value">New data item value;</param>
        /// <returns>True if the write was successful, false otherwise.</returns>
        protected bool BatchWrite(object value) {
            if (!IsValidDevice) {
                return true;
            }

            try {
                DataSource.BatchWrite(BeDataItemCookie, value);
                return true;
            }
            catch (Exception exception) {
                log.Debug("BeginWrite failed", exception);
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the updaterate.
        /// </summary>
        /// <value>
        /// The updaterate.
        /// </value>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected virtual int UpdateRate {
            get {
                if(!IsValidDevice) {
                    return updateRate;
                }

                try {
                    return DataSource.GetUpdateRate(BeDataItemCookie);
                }
                catch(Exception ) {
                    return updateRate;
                }
            }

            set {
                if(updateRate == value) {
                    return;
                }

                updateRate = value;

                if(!IsValidDevice) {
                    return;
                }

                DataSource.SetUpdateRate(BeDataItemCookie, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object is connected to the CF.
        /// </summary>
        /// <value>
        /// <c>true</c> if connected; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool Connected {
            get {
                return connected;
            }
        }
        /// <summary>
        /// Gets or sets the size of the data.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public override short Size
        {
            get {
                return base.Size;
            }

            set {
                if(base.Size == value) {
                    return;
                }
                base.Size = value;

                try {
                    AddToCf(false);
                }
                catch(ArgumentException) {
                    log.WarnFormat(TextsCF.SizeNotSupported, Size);
                }
            }
        }

        /// <summary>
        /// Determines whether [is sub item valid] [the specified component].
        /// </summary>
        /// <param name="component">The component.</param>
        /// <returns>
        /// Always <c>false</c>.
        /// </returns>
        protected override bool IsSubItemValid(IComponent component) {
            return false;
        }

        /// <summary>
        /// Sets the initializing flag.
        /// </summary>
        protected virtual void BeginInit() {
            IsStartingUp = true;
        }

        /// <summary>
        /// Clears the intializing flag
        /// </summary>
        protected virtual void EndInit() {
            IsStartingUp = false;

            AddToCf(true);

            InitializeStartUpValue();

        }

        /// <summary>
        /// This method may fir all the events that depend on the change.
        /// </summary>
        /// <param name="newValue">The new variant value</param>
        protected virtual void SetValueForced(VariantValue newValue) {
            TryWriteValue(newValue, true);
        }

        /// <summary>
        /// Gets or sets the dataitem quality.
        /// </summary>
        /// <value>
        /// The dataitem quality.
        /// </value>
        protected virtual DataQuality Quality {
            get {
                if(!IsValidDevice) {
                    return DataQuality.Unknown;
                }

                try {
                    return DataItemQualityFromOpcQuality (DataSource.GetQuality(BeDataItemCookie));
                }
                catch(Exception ) {
                    return DataQuality.Unknown;
                }
            }

            set {
                if (!IsValidDevice) {
                    return;
                }

                try {
                    DataSource.SetQuality(BeDataItemCookie, OpcQualityFromDataItemQuality(value));
                    CurrentValue.Quality = value; //Apply new quality on current VariantValue
                }
                catch(Exception ) {
                    //Ignore any exception.
                    //Sometimes a Quality change is not allowed when writing or reading occures at "same time".
                }
            }
        }

        /// <summary>
        /// Converts the dataitem quality to an opc quality.
        /// </summary>
        /// <param name="dataItemQuality">The dataitem quality.</param>
        /// <returns>The opc quality.</returns>
        public static short OpcQualityFromDataItemQuality(DataQuality dataItemQuality) {
            if(dataItemQuality == DataQuality.Good) {
                return OPCQUALITYGOOD;
            }

            return dataItemQuality == DataQuality.Bad ? OPCQUALITYBAD : OPCQUALITYUNCERTAIN;
        }

        /// <summary>
        /// Converts the opc quality to a dataitem quality.
        /// </summary>
        /// <param name="quality">The quality.</param>
        /// <returns>The dataitem quality.</returns>
        public static DataQuality DataItemQualityFromOpcQuality(short quality) {
            // OPC quality:      0b11000000 (192)   0b00000000 (0)      0b01000000 (64)
            // DataItem quality: DataQuality.Good   DataQuality.Bad     DataQuality.Unknown

            short qualityMask = (short)(quality & OPCQUALITYMASK);
            switch (qualityMask)
            {
                case OPCQUALITYGOOD:
                    return DataQuality.Good;

                case OPCQUALITYUNCERTAIN:
                    return DataQuality.Unknown;

                case OPCQUALITYBAD:
                    return DataQuality.Bad;
            }

            return DataQuality.Unknown;
        }

        private void ChangeQualityToUnknown()
        {
            lastQuality = DataQuality.Unknown;
            CurrentValue.Quality = DataQuality.Unknown;
        }

        event EventHandler IDataItemBase.ValueOn {
            add {
                ValueOn += value;
            }

            remove {
                ValueOn -= value;
            }
        }

        event EventHandler IDataItemBase.ValueOff {
            add {
                ValueOff += value;
            }

            remove {
                ValueOff -= value;
            }
        }

        event EventHandler<ValueChangedEventArgs> IDataItemBase.ValueChangeOrError {
            add {
                ValueChangeOrError += value;
            }

            remove {
                ValueChangeOrError -= value;
            }
        }

        IDataSourceContainer IDataItem.DataSourceContainer {
            [DebuggerStepThrough]
            get {
                return DataSourceContainer;
            }

            [DebuggerStepThrough]
            set {
                DataSourceContainer = value;
            }
        }

        string IDataItem.DisplayName {
            [DebuggerStepThrough]
            get {
                return DisplayName;
            }
            [DebuggerStepThrough]
            set {
                DisplayName = value;
            }
        }

        string IDataItem.ControllerName {
            [DebuggerStepThrough]
            get {
                return ControllerName;
            }
        }

        string IDataItem.ItemID {
            [DebuggerStepThrough]
            get {
                return ItemID;
            }
            [DebuggerStepThrough]
            set {
                ItemID = value;
            }
        }
        
        bool IDataItem.IsActive {
            [DebuggerStepThrough]
            get {
                return IsActive;
            }
        }

        bool IDataItem.Connected {
            [DebuggerStepThrough]
            get {
                return Connected;
            }
        }

        [DebuggerStepThrough]
        object IDataItem.ValidateValue(object value) {
            return ValidateValue(value);
        }

        int IDataItem.BeDataItemCookie {
            [DebuggerStepThrough]
            get {
                return BeDataItemCookie;
            }

            set {
                BeDataItemCookie = value;
            }
        }

        [DebuggerStepThrough]
        void IDataItem.SetSetpointValue(VariantValue value) {
            SetOverridingValue(value);
        }

        [DebuggerStepThrough]
        void IDataItem.SetValueSilent(object value, DataQuality quality) {
            SetValueSilent(value, quality);
        }

        DataQuality IDataItem.Quality {
            [DebuggerStepThrough]
            get {
                return Quality;
            }
            set {
                Quality = value;
            }
        }

        BEACTIVETYPE IDataItem.ActiveState {
            get {
                return ActiveState;
            }

            set {
                ActiveState = value;
            }
        }

        int IDataItem.UpdateRate {
            get {
                return UpdateRate;
            }

            set {
                UpdateRate = value;
            }
        }

        void IDataItem.SetValueForced(VariantValue value) {
            SetValueForced(value);
        }

        void IDataItem.SetQualityToUnknown() {
            ChangeQualityToUnknown();
        }

        bool IDataItem.PreventDuplicateEvents {
            get {
                return PreventDuplicateEvents;
            }
            set {
                PreventDuplicateEvents = value;
            }
        }

        void IDataItem.Read() {
            Read();
        }

        void IDataItem.BatchRead() {
            BatchRead();
        }

        bool IDataItem.BatchWrite(object value) {
            return BatchWrite(value);
        }

        event EventHandler<ValueChangedEventArgs> IDataItem.SetpointValueChange {
            add {
                SetpointValueChange += value;
            }

            remove {
                SetpointValueChange -= value;
            }
        }

        event EventHandler IComponent.Disposed {
            add {
                Disposed += value;
            }
            remove {
                Disposed -= value;
            }
        }


        ISite IComponent.Site {
            [DebuggerStepThrough]
            get {
                return Site;
            }
            [DebuggerStepThrough]
            set {
                Site = value;
            }
        }

        [DebuggerStepThrough]
        void ISupportInitialize.BeginInit() {
            BeginInit();
        }

        [DebuggerStepThrough]
        void ISupportInitialize.EndInit() {
            EndInit();
        }

        event EventHandler<ValueChangedEventArgs> IValue.ValueChange {
            add {
                ValueChange += value;
            }

            remove {
                ValueChange -= value;
            }
        }
    }
}
