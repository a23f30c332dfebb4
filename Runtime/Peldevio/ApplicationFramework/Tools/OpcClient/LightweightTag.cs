/*
 * Wraps a single scalar value as a tag that either tracks an external IDataItem or, when none is
 * associated, holds its own value locally. IConnectableTag.ConnectToDataItems finds the item in a
 * controller-to-item map, after applying any per-tag address override, and subscribes
 * OnValueChanged to its value and quality events; DisconnectDataItems undoes that. Incoming values
 * are converted to the tag's BEDATATYPE and pass through the RawValue setter, which filters
 * repeats and then raises ValueChange and ValueChangePassive. Writes from Value, the script
 * actions and BatchWrite go to the data item when one is associated and otherwise update the local
 * value. Subscribers to ValueChange, together with the AlwaysActive flag, decide whether the data
 * item is kept active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
using Core.Api.DataSource;
using Core.Api.Lifecycle;
using Core.Api.Utilities;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// The type converter is named by an assembly-qualified string, so it is resolved at run time
    /// rather than referenced at compile time.
    /// </summary>
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.OpcClient.Converters.LightweightTagTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    [IntellisenseType(typeof(GlobalDataItem))]
    public class LightweightTag : DesignerItemBase, IDataItemProxySource, IValue, IBasicTag, ITag, IAddressDescripted, IConnectableTag, ITagActions, IStartup, IScriptTag, IDataSourceValue
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LightweightTag));
        /// <summary>
        /// Shared across all tags; ConnectToDataItems adds one per successful connection and
        /// DisconnectDataItems removes one.
        /// </summary>
        private static readonly ILazy<IDataItemCountingService> _dataItemCounter = ServiceContainerCF.GetServiceLazy<IDataItemCountingService>();

        private readonly int _updateRate;
        private readonly BEDATATYPE _beDataType;
        private readonly VariantValue _initialValue;
        /// <summary>
        /// Null until ConnectToDataItems finds a match and again after DisconnectDataItems; nearly
        /// every branch in the class keys off this field through ConnectedToDataItem.
        /// </summary>
        private IDataItem _associatedDataItem;
        private bool _alwaysActive;
        /// <summary>
        /// One-element holder for the current value; the RawValue getter fills slot 0 lazily
        /// through UpdateQuality when it is still null.
        /// </summary>
        private VariantValue[] _quality = new VariantValue[1];
        /// <summary>
        /// Set to true only while IStartup.Run raises ValueChanged, so handlers reading
        /// IDataItemProxySource.IsQualityChanged during that call see true.
        /// </summary>
        private bool _qualityModifiedFlag;
        private bool _initialized;
        /// <summary>
        /// Remembers the requested offline state so it can be pushed to a data item on the next
        /// connect and reported after a disconnect.
        /// </summary>
        private bool _offline;
        private bool _disconnected;
        /// <summary>
        /// Last setpoint received from the data item, already converted to the tag's type;
        /// ValueIsConnectedValue also compares incoming values against it.
        /// </summary>
        private VariantValue _setpointValueCache;
        private EventHandler<ValueChangedEventArgs> _valueChange;
        private EventHandler<ValueChangedEventArgs> _valueChangePassive;
        private EventHandler<ValueChangedEventArgs> _setpointValueChange;
        private string _associatedDataItemFullName;
        private string _description;
        private IGlobalController _controller;
        private IAddressDescriptor _addressDescriptor;

        public LightweightTag(string name, string dataItemFullName, int updateRate, BEDATATYPE globalDataTypeOrDataTypeIfDefault, bool alwaysActive, string description, VariantValue initialValue)
        {
            base.Name = name;
            _associatedDataItemFullName = dataItemFullName;
            _updateRate = updateRate;
            _beDataType = globalDataTypeOrDataTypeIfDefault;
            _alwaysActive = alwaysActive;
            Description = description;

            // A null initial value leaves _initialValue null, and UpdateQuality then falls back to
            // the type's default value.
            if (initialValue == null)
                return;

            // The initial value is converted to the tag's data type once here and stored as Valid;
            // UpdateQuality re-wraps it with the quality that fits the connection state.
            var value = BEDATATYPEConverter.ConvertValueByBEDATATYPE(initialValue.Value, _beDataType);
            _initialValue = new VariantValue(value, DataQuality.Valid);
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        public string DataItemFullName
        {
            get { return _associatedDataItemFullName; }
        }

        public VariantValue InitialValue
        {
            get { return _initialValue; }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public VariantValue Value
        {
            get { return RawValue; }
            // The incoming value is always converted to the tag's data type first. With no data
            // item associated it becomes the local value with Valid quality; otherwise it keeps
            // the current local quality and is written to the data item, whose change event then
            // brings the new value back through OnValueChanged.
            set
            {
                var convertedValue = BEDATATYPEConverter.ConvertToVariantValue(value, _beDataType);
                if (ConnectedToDataItem)
                {
                    convertedValue.Quality = DataQuality.Valid;
                    RawValue = convertedValue;
                    return;
                }

                convertedValue.Quality = RawValue.Quality;
                UpdateConnectedDataItemValue(convertedValue);
            }
        }

        private VariantValue RawValue
        {
            get
            {
                // Slot 0 is null only before anything has been stored, so the first read derives a
                // value from the initialization and connection state.
                if (_quality[0] == null)
                    UpdateQuality();

                return _quality[0];
            }
            set
            {
                // Updates arriving during application shutdown are dropped, so no change events
                // fire then.
                if (PeldevioApplication.IsShuttingDown)
                    return;

                // Skips the update when it matches the current value including quality (and the
                // setpoint cache is empty or equal), or when both the current and the new quality
                // are not Valid. For example, while the current quality is NotConnected, an
                // incoming Uncertain value is ignored, but a Valid one is stored and raised.
                if (ValueIsConnectedValue(value) || ValueIsPassiveConnectedValue(value))
                    return;

                // A fresh one-element array is stored instead of writing into the old one, and
                // both the active and the passive change events are then raised with the same
                // value.
                _quality = new VariantValue[1];
                _quality[0] = value;
                FireValueChanged(value);
                FireValueChangedPassive(value);
            }
        }

        private string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        private bool AlwaysActive
        {
            get { return _alwaysActive; }
            // Only a real change triggers UpdateActiveState, so setting the same flag again does
            // not touch the data item.
            set
            {
                if (_alwaysActive == value)
                    return;

                _alwaysActive = value;
                UpdateActiveState();
            }
        }

        /// <summary>
        /// Three cases: before the first ConnectToDataItems call, the initial or default value is
        /// marked Uncertain. After that, with no data item, the same value becomes Valid. With a
        /// data item, it is the type default marked NotConnected until the item's own events
        /// deliver a value.
        /// </summary>
        private void UpdateQuality()
        {
            if (!_initialized)
            {
                _quality[0] = _initialValue != null ? new VariantValue(_initialValue, DataQuality.Uncertain) : new VariantValue(BEDATATYPEConverter.GetDefaultValue(_beDataType), DataQuality.Uncertain);
            }
            else if (ConnectedToDataItem)
            {
                _quality[0] = _initialValue != null ? new VariantValue(_initialValue, DataQuality.Valid) : new VariantValue(BEDATATYPEConverter.GetDefaultValue(_beDataType), DataQuality.Valid);
            }
            else
            {
                _quality[0] = new VariantValue(BEDATATYPEConverter.GetDefaultValue(_beDataType), DataQuality.NotConnected);
            }
        }

        /// <summary>
        /// Handles both value and quality events from the data item. A VariantValue keeps its own
        /// quality and only its payload is converted to the tag's type; any other payload goes
        /// through ConvertToVariantValue.
        /// </summary>
        private void OnValueChanged(object sender, ValueChangedEventArgs e)
        {
            var variantValue = e.Value as VariantValue;

            if (variantValue != null)
            {
                var value = BEDATATYPEConverter.ConvertValueByBEDATATYPE(variantValue.Value, _beDataType);
                RawValue = new VariantValue(value, variantValue.Quality);
                return;
            }

            RawValue = BEDATATYPEConverter.ConvertToVariantValue(e.Value, _beDataType);
        }

        /// <summary>
        /// Converts and caches the setpoint before raising the event, so the cache already holds
        /// the new value when subscribers run.
        /// </summary>
        private void OnSetpointValueChanged(object sender, ValueChangedEventArgs e)
        {
            var valueChanged = e.Value as VariantValue;

            if (valueChanged != null)
            {
                var value = BEDATATYPEConverter.ConvertValueByBEDATATYPE(valueChanged.Value, _beDataType);
                _setpointValueCache = new VariantValue(value, valueChanged.Quality);
            }
            else
            {
                _setpointValueCache = BEDATATYPEConverter.ConvertToVariantValue(e.Value, _beDataType);
            }

            FireSetPointValueChanged(_setpointValueCache);
        }

        private void FireSetPointValueChanged(VariantValue value)
        {
            // Each Fire method copies the delegate to a local so that a handler removed
            // concurrently between the null check and the call cannot cause a null invocation.
            var eventHandler = _setpointValueChange;
            if (eventHandler == null)
                return;

            eventHandler(this, new ValueChangedEventArgs(value));
        }

        private void FireValueChanged(object primitiveValue)
        {
            var eventHandler = _valueChange;
            if (eventHandler == null)
                return;

            eventHandler(this, new ValueChangedEventArgs(primitiveValue));
        }

        private void FireValueChangedPassive(object primitiveValue)
        {
            var eventHandler = _valueChangePassive;
            if (eventHandler == null)
                return;

            eventHandler(this, new ValueChangedEventArgs(primitiveValue));
        }

        /// <summary>
        /// Only acts when a data item is associated. The item is ACTIVE when AlwaysActive is set or
        /// anyone subscribes to ValueChange; ValueChangePassive subscribers do not count.
        /// </summary>
        private void UpdateActiveState()
        {
            if (ConnectedToDataItem)
                return;

            var active = AlwaysActive || _valueChange != null;

            _associatedDataItem.ActiveState = active ? BEACTIVETYPE.ACTIVE : BEACTIVETYPE.INACTIVE;
        }

        /// <summary>
        /// True when no data item is associated (the field is null); callers use true to take the
        /// local-value path.
        /// </summary>
        private bool ConnectedToDataItem
        {
            get { return _associatedDataItem == null; }
        }

        /// <summary>
        /// Errors from the data item are logged and swallowed, so a failed write leaves the local
        /// value unchanged and does not reach the caller.
        /// </summary>
        private void UpdateConnectedDataItemValue(VariantValue value)
        {
            if (ConnectedToDataItem)
                return;

            try
            {
                _associatedDataItem.Value = value;
            }
            catch (Exception ex)
            {
                log.Error("Could not set value for data item connected to " + Name, ex);
            }
        }

        /// <summary>
        /// With no data item, the computed newValue is applied locally through Value; otherwise the
        /// data-item action runs and any exception is logged with the tag name instead of being
        /// thrown.
        /// </summary>
        private void UpdateConnectedDataItemValue(VariantValue newValue, Action<IDataItem> action)
        {
            if (ConnectedToDataItem)
            {
                Value = newValue;
                return;
            }

            try
            {
                action(_associatedDataItem);
            }
            catch (Exception ex)
            {
                log.Error("Could not set action for data item connected to " + Name, ex);
            }
        }

        private void CoercePrimitiveValue(object value)
        {
            // Values that are not already a VariantValue are wrapped before the Value setter
            // converts them to the tag's data type.
            Value = value as VariantValue ?? new VariantValue(value);
        }

        private bool SplitFullDataItemQualifier(IDictionary<string, IDictionary<string, IDataItem>> controllerToDataItemMap,
                                                IDictionary<string, TagOverrideInfo> tagNameToOverrideInfoMap,
                                                out IDataItem dataItem)
        {
            // The override runs before the name is split, and it permanently replaces the stored
            // full name, so later connects and disconnects use the overridden address.
            ApplyTagOverrideInfo(tagNameToOverrideInfoMap);

            dataItem = null;
            if (string.IsNullOrEmpty(_associatedDataItemFullName))
                return false;

            // The name is split on dots; the first segment picks the controller and the second
            // picks the item, e.g. "PLC1.Motor" looks up "Motor" in the map for "PLC1". Further
            // segments are not used.
            var splitName = _associatedDataItemFullName.Split('.');
            IDictionary<string, IDataItem> dataItemMap;
            if (!controllerToDataItemMap.TryGetValue(splitName[0], out dataItemMap))
                return false;

            return dataItemMap.TryGetValue(splitName[1], out dataItem);
        }

        private void ApplyTagOverrideInfo(IDictionary<string, TagOverrideInfo> tagNameToOverrideInfoMap)
        {
            if (tagNameToOverrideInfoMap == null)
                return;

            TagOverrideInfo tagOverrideInfo;
            if (!tagNameToOverrideInfoMap.TryGetValue(Name, out tagOverrideInfo))
                return;

            // Only the first override address is used; the name is rebuilt as ControllerName + "."
            // + AssociatedDataItemName to match the format split above.
            var address = tagOverrideInfo.Addresses.FirstOrDefault();
            if (address == null)
                return;

            _associatedDataItemFullName = address.ControllerName + "." + address.AssociatedDataItemName;
        }

        private bool ValueIsConnectedValue(VariantValue primitiveValue)
        {
            // An empty setpoint cache does not block the match; once a setpoint exists, the value
            // must also equal it to count as a repeat.
            return RawValue.EqualsWithQuality(primitiveValue) &&
                    (_setpointValueCache == null || _setpointValueCache.Equals(primitiveValue));
        }

        private bool ValueIsPassiveConnectedValue(VariantValue primitiveValue)
        {
            // Returns true only when neither the current nor the incoming quality is Valid, so
            // successive non-Valid updates do not replace a non-Valid value.
            var currentQuality = RawValue.Quality;

            if (currentQuality.Equals(DataQuality.Valid))
                return false;
            
            return !primitiveValue.Quality.Equals(DataQuality.Valid);
        }

        #region IValue implementation

        object IValue.Value
        {
            get { return Value; }
            // Untyped writes from the IValue interface are wrapped and routed through the same
            // typed Value setter.
            set { CoercePrimitiveValue(value); }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChange
        {
            // Adding or removing a handler re-evaluates the data item's active state, so the first
            // subscriber activates the item and removing the last one can deactivate it.
            add { _valueChange += value; UpdateActiveState(); }
            remove { _valueChange -= value; UpdateActiveState(); }
        }

        #endregion IValue implementation

        #region IDataItemProxySource implementation

        VariantValue[] IDataItemProxySource.Values
        {
            // The tag is presented as an array of exactly one element, matching ArraySize; the
            // setter reads only element zero.
            get { return new VariantValue[] {Value}; }
            set { Value = value[0]; }
        }

        BEDATATYPE IDataItemProxySource.GlobalDataTypeOrDataTypeIfDefault
        {
            get { return _beDataType; }
        }

        bool IDataItemProxySource.IsQualityChanged
        {
            get { return _qualityModifiedFlag; }
        }

        short IDataItemProxySource.ArraySize
        {
            get { return 1; }
        }

        #endregion IDataItemProxySource implementation

        #region ITag implimentation

        bool ITag.IsStructured
        {
            get { return false; }
        }

        IGlobalController ITag.Controller
        {
            get { return _controller; }
            set { _controller = value; }
        }

        public IAddressDescriptor AddressDescriptor
        {
            get { return _addressDescriptor; }
            set { _addressDescriptor = value; }
        }

        #endregion ITag implementation

        #region IBasicTag implementation

        AccessRights IBasicTag.AccessRight
        {
            // The tag always reports synchronous read and write rights, whatever the associated
            // data item allows.
            get { return AccessRights.SyncRead | AccessRights.SyncWrite; }
        }

        bool IBasicTag.AlwaysActive
        {
            get { return AlwaysActive; }
            set { AlwaysActive = value; }
        }

        BEDATATYPE IBasicTag.GlobalDataTypeOrDataTypeIfDefault
        {
            get { return _beDataType; }
        }

        string IBasicTag.Description
        {
            get { return Description; }
            set { Description = value; }
        }

        public int SynchId { get; set; }

        int IBasicTag.UpdateRate
        {
            get { return _updateRate; }
        }

        bool IBasicTag.Offline
        {
            // Without a data item, the tag reports false unless it has been disconnected, and then
            // returns the last stored offline flag. With a data item, the item's own flag is
            // returned.
            get
            {
                if (ConnectedToDataItem)
                {
                    if (!_disconnected)
                        return false;

                    return _offline;
                }

                return _associatedDataItem.Offline;
            }
            set
            {
                // The flag is always stored first so that it survives until the next connect,
                // which copies it onto the new data item.
                _offline = value;

                if (ConnectedToDataItem)
                    return;

                _associatedDataItem.Offline = value;
            }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChangePassive
        {
            add { _valueChangePassive += value; }
            remove { _valueChangePassive -= value; }
        }

        event EventHandler<ValueChangedEventArgs> IBasicTag.SetpointValueChange
        {
            // The tag subscribes to the data item's setpoint event only when its first handler
            // arrives. Handlers added before a connect do not trigger a subscription during
            // ConnectToDataItems.
            add
            {
                if (_setpointValueChange == null && _associatedDataItem != null)
                    _associatedDataItem.SetpointValueChange += OnSetpointValueChanged;

                _setpointValueChange += value;
            }
            remove
            {
                _setpointValueChange -= value;

                // Unsubscribes from the data item once the last handler is removed.
                if (_setpointValueChange == null && _associatedDataItem != null)
                    _associatedDataItem.SetpointValueChange -= OnSetpointValueChanged;
            }
        }

        #endregion IBasicTag implementation

        #region IStartup implementation

        void IStartup.Init()
        {}

        /// <summary>
        /// Runs after connection. With no data item, the current local value is raised once with
        /// IsQualityChanged reporting true, so subscribers receive an initial value.
        /// </summary>
        void IStartup.Run()
        {
            UpdateActiveState();
            if (ConnectedToDataItem)
            {
                _qualityModifiedFlag = true;
                FireValueChanged(RawValue);
                _qualityModifiedFlag = false;
            }
        }

        #endregion IStartup implementation

        #region IScriptLevelTag implementation

        public void IncrementAnalog(VariantValue deltaValue)
        {
            VariantValue newValue;
            // Locally the new value is the current value read as a double plus the delta, e.g. 5
            // plus 2 gives 7. With a data item, the delta is handed to the item and the local
            // value is not changed here.
            UpdateConnectedDataItemValue(newValue = (double)RawValue + deltaValue, dataItem => dataItem.IncrementAnalogValue(deltaValue));
        }

        public void DecrementAnalog(VariantValue deltaValue)
        {
            VariantValue newValue;
            // Decrementing reuses the item's increment operation with a negated delta; locally, 5
            // minus 2 gives 3.
            UpdateConnectedDataItemValue(newValue = (double)RawValue - deltaValue, dataItem => dataItem.IncrementAnalogValue(-deltaValue));
        }

        public void SetAnalog(VariantValue newValue)
        {
            UpdateConnectedDataItemValue(newValue, dataItem => dataItem.SetValueForced(newValue));
        }

        public void SetTag()
        {
            // Set and reset write 1 or 0, forced on the data item or applied locally through
            // Value.
            UpdateConnectedDataItemValue(1, dataItem => dataItem.SetValueForced(1));
        }

        public void ResetTag()
        {
            UpdateConnectedDataItemValue(0, dataItem => dataItem.SetValueForced(0));
        }

        public void ToggleTag()
        {
            // Any nonzero current value toggles to 0 and zero toggles to 1. The data item path
            // calls Toggle instead of using this computed value.
            var newValue = (double)RawValue == 0 ? 1 : 0;
            UpdateConnectedDataItemValue(newValue, dataItem => dataItem.Toggle());
        }

        public void SetString(string newValue)
        {
            UpdateConnectedDataItemValue(newValue, dataItem => dataItem.SetValueForced(newValue));
        }

        #endregion IScriptLevelTag implementation

        #region IConnectableTag implementation

        void IConnectableTag.ConnectToDataItems(IDictionary<string, IDictionary<string, IDataItem>> controllerToDataItemMap,
                                                IDictionary<string, TagOverrideInfo> tagNameToOverrideInfoMap)
        {
            // The finally block runs on every path, including the early return when no item
            // matches. It marks the tag initialized and recomputes its value after a successful
            // connect, or on the first call even without a match.
            bool connected = false;
            try
            {
                IDataItem dataItem;

                if (!SplitFullDataItemQualifier(controllerToDataItemMap, tagNameToOverrideInfoMap, out dataItem))
                    return;

                connected = true;
                _associatedDataItem = dataItem;
                _associatedDataItem.ValueChange += OnValueChanged;
                _associatedDataItem.QualityChange += OnValueChanged;
                // The item takes the tag's update rate and its remembered offline flag, and the
                // tag's disconnected state is cleared.
                _associatedDataItem.UpdateRate = _updateRate;
                _associatedDataItem.Offline = _offline;
                _disconnected = false;
                _dataItemCounter.Value.AddConnectedDataItems(1);
            }
            finally
            {
                if (connected || !_initialized)
                {
                    _initialized = true;
                    UpdateQuality();
                }
            }
        }

        /// <summary>
        /// The data item is looked up again from the maps using the stored full name. If it is not
        /// found, the tag stays attached.
        /// </summary>
        void IConnectableTag.DisconnectDataItems(IDictionary<string, IDictionary<string, IDataItem>> controllerToDataItemMap,
                                                 IDictionary<string, TagOverrideInfo> tagNameToOverrideInfoMap)
        {
            IDataItem dataItem;
            if (!SplitFullDataItemQualifier(controllerToDataItemMap, tagNameToOverrideInfoMap, out dataItem))
                return;

            // The matched item's cookie is cleared, the tag's handlers are detached from the
            // associated item, and the counter is decremented.
            dataItem.BeDataItemCookie = 0;
            _associatedDataItem.ValueChange -= OnValueChanged;
            _associatedDataItem.QualityChange -= OnValueChanged;
            _disconnected = true;
            _associatedDataItem = null;
            _dataItemCounter.Value.RemoveConnectedDataItems(1);
        }

        IEnumerable<IDataItem> IConnectableTag.GetConnectedDataItems(AccessRights accessRights)
        {
            // Returns the associated item when there is one and an empty sequence otherwise; the
            // access-rights argument is not used.
            if (!ConnectedToDataItem)
                return new[] { _associatedDataItem };

            return Enumerable.Empty<IDataItem>();
        }

        void IConnectableTag.Read()
        {
            if (_associatedDataItem != null)
                _associatedDataItem.Read();
        }

        void IConnectableTag.BatchRead()
        {
            if (_associatedDataItem != null)
                _associatedDataItem.BatchRead();
        }

        bool IConnectableTag.BatchWrite(object value)
        {
            // With no data item, the write goes through IValue.Value and the coercion path and
            // always reports success; otherwise the item's own result is returned.
            if (_associatedDataItem == null)
            {
                ((IValue)this).Value = value;
                return true;
            }

            return _associatedDataItem.BatchWrite(value);
        }


        #endregion IConnectableTag implementation

        #region IDataSourceValue implementation

        Type IDataSourceValue.DataType
        {
            // Reports the run-time type of the current payload, which can be the converted
            // type-default before any real value arrives.
            get { return Value.Value.GetType(); }
        }

        DataQuality IDataSourceValue.Quality
        {
            get { return Value.Quality; }
        }

        object IDataSourceValue.Value 
        { 
            get { return Value.Value;  } 
            set { CoercePrimitiveValue(value); } 
        }

        AccessRights IDataSourceValue.AccessRights
        {
            get { return ((IBasicTag) this).AccessRight; }
        }

        event EventHandler<ValueChangedEventArgs> IDataSourceValue.ValueChanged
        {
            // Forwards to ValueChange, so subscribing here also updates the data item's active
            // state.
            add { ValueChange += value; }
            remove { ValueChange -= value; }
        }

        #endregion IDataSourceValue implementation
    }
}
