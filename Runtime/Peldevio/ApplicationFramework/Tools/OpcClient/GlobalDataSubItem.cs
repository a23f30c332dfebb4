/*
 * Binds one tag value to a set of controller data items, or holds the value itself as an internal
 * variable when no item is connected. `DataItemNames` maps a controller name to a data item name,
 * and connecting fills `DataItems` from that map. Adding an item to `DataItems` subscribes this
 * object to the item's events, which feed values back through `UpdateValue` and `ExchangeValue`
 * and out again as this object's own events. Writes go from `Value` through `SetValue`: the write
 * offset, gain and expression are applied, then `UpdateValue`, the audit trail, and a push to the
 * items. Most members dereference `globalDataItemData`, so it must be assigned before values are
 * read, written or connected. Per-item access rights are cached in `accessMap` and decide which
 * items feed, receive or re-raise each value.
 */
namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    using Peldevio.ApplicationFramework.Common.Collections;
    using Peldevio.ApplicationFramework.Common.Runtime;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.PropertyChangeHelpers;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.DataSource;
    using Peldevio.ApplicationFramework.Interfaces.Tag;

    using Core.Api.Service;
    using Core.Component.Api.ComponentModel;

    using log4net;

    using StringLiterals = Common.Globalization.StringLiterals;

    #region Designer Attributes

    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Attributes;
    using BeDataSource = Interop.DataSource;

    using DataQuality = Core.Api.DataSource.DataQuality;
    using AccessRights = Core.Api.DataSource.AccessRights;
    using ValueChangedEventArgs = Core.Api.DataSource.ValueChangedEventArgs;

    // The class is both the design-time object carrying these editor attributes and the runtime
    // link between one tag and its data items; it implements the tag interface explicitly, with
    // each interface member forwarding to a protected or private member of the same purpose.
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.OpcClient.GlobalDataSubItemTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.Actions.PropertyPages.ActionsPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "ActionsPropertyPageTitle")]
    [PropertyPage("Peldevio.ApplicationFramework.Tools.AuditTrail.PropertyPages.AuditTrailDescriptionPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "AuditTrailDescriptionPropertyPageTitle")]
    #endregion
    [OverrideInstanceDescriptorOnXmlSerialization]
    public class GlobalDataSubItem : IGlobalDataSubItem, INotifyPropertyChanged, IDisposable, IConnectableTag
    {
        private static readonly log4net.ILog Log = LogManager.GetLogger(typeof(GlobalDataItem));

        /// <summary>
        /// Serializes add and remove on the event delegate fields; the `SetpointValueChange`
        /// accessors also hold it so child subscriptions follow whether any handler exists.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Held in `UpdateValue` so `internalTriggerValue` and `internalValue` are replaced as one
        /// step for callers that take the same lock.
        /// </summary>
        private readonly object triggerLocker = new object();

        /// <summary>
        /// Connected data items; `Initialize` hooks `ListChanged` and `ItemDeleting`, so adding or
        /// removing an item subscribes or unsubscribes this object's handlers.
        /// </summary>
        private ExtendedBindingList<IDataItem> dataItems;
        /// <summary>
        /// Controller name to data item name; because the controller name is the key, each
        /// controller can supply at most one data item to this tag.
        /// </summary>
        private Dictionary<string, string> dataItemNames;
        /// <summary>
        /// Lazily filled cache of each item's access right, read through `GetAccessRight`; once an
        /// item has an entry, a later change in `globalDataItemData`'s rights for it is not seen.
        /// </summary>
        private IDictionary<IDataItem, AccessRights> accessMap;

        /// <summary>
        /// Tag configuration (access right, data types, offset, gain, expressions, trigger, poll
        /// group, name), set only through the interface setter.
        /// </summary>
        private IGlobalDataItemData globalDataItemData;
        /// <summary>
        /// Stored and exposed through `ArrayIndex`; no other member of this class reads it.
        /// </summary>
        private int arrayIndex = 0;
        private bool preventDuplicateEvents;
        /// <summary>
        /// Fallback used by `GetDefaultValue` when no non-volatile value is available.
        /// </summary>
        private VariantValue initialValue;
        /// <summary>
        /// Last value accepted by `UpdateValue`, typed to the global data type; the `InternalValue`
        /// getter fills it lazily with a default.
        /// </summary>
        private VariantValue internalValue;
        /// <summary>
        /// The same incoming value typed to `DataType` rather than the global type; `TriggerValue`
        /// reads it.
        /// </summary>
        private VariantValue internalTriggerValue;
        /// <summary>
        /// Only stored and returned through the interface property.
        /// </summary>
        private bool activatedFromGlobalDataItem;
        private IAuditTrailService auditTrailService;
        private INonVolatileService nonVolatileService;
        private IAuditTrailDescriptions auditTrailDescriptions;
        /// <summary>
        /// Holds the `PropertyChanged` subscribers and raises the notifications for this object.
        /// </summary>
        private NotifyPropertyChangedHelperCF notifyHelper;

        /// <summary>
        /// Backing delegates for the protected events; the matching Fire methods raise them
        /// synchronously on the thread that caused the change.
        /// </summary>
        private EventHandler<ValueChangedEventArgs> qualityChangeEvent;
        private EventHandler<ValueChangedEventArgs> valueChangeEvent;
        private EventHandler<ValueChangedEventArgs> valueChangeOrErrorEvent;
        private EventHandler<ValueChangedEventArgs> setpointValueChangeEvent;
        private EventHandler valueOnEvent;
        private EventHandler valueOffEvent;
        private EventHandler accessDeniedEvent;

        /// <summary>
        /// Set to true by `ConnectToDataItems` after the named items have been added.
        /// </summary>
        private bool isInitialized = false;

        /// <summary>
        /// True only while `DataItem_QualityChange` is processing, so code reached from that
        /// handler can tell that a quality change caused the update.
        /// </summary>
        private bool isQualityChanged = false;

        /// <summary>
        /// Every other constructor chains here, so the lists, the dictionaries and the list
        /// handlers exist before any constructor body uses `DataItemNames`.
        /// </summary>
        public GlobalDataSubItem()
        {
            this.Initialize();
        }

        public GlobalDataSubItem(VariantValue initialValue)
            : this()
        {
            // Assigned to the field directly, so the typing and `PropertyChanged` logic of the
            // `InitialValue` setter do not run here.
            this.initialValue = initialValue;
        }

        public GlobalDataSubItem(int arrayIndex)
            : this()
        {
            this.arrayIndex = arrayIndex;
        }

        public GlobalDataSubItem(VariantValue initialValue, int arrayIndex)
            : this(initialValue)
        {
            this.arrayIndex = arrayIndex;
        }

        public GlobalDataSubItem(VariantValue initialValue, int arrayIndex, string[] keys, string[] values)
            : this(initialValue, arrayIndex)
        {
            // Keys and values are paired by index, e.g. keys {"PLC1","PLC2"} with values
            // {"D0","D10"} gives PLC1→D0 and PLC2→D10; a repeated key makes `Dictionary.Add`
            // throw.
            Assert.IsTrue(keys.Length == values.Length, StringLiterals.IncorrectNumberOfItems);

            for (int i = 0; i < values.Length; i++)
            {
                this.DataItemNames.Add(keys[i], values[i]);
            }
        }

        public GlobalDataSubItem(VariantValue initialValue, int arrayIndex, string[] keys, string[] values, bool preventDuplicateEvents)
            : this(initialValue, arrayIndex, keys, values)
        {
            // Goes through the property: `Initialize` already set the flag to true, so passing
            // true returns early, and passing false reaches no items because none are connected
            // yet.
            this.PreventDuplicateEvents = preventDuplicateEvents;
        }

        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DefaultValue(0)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public int ArrayIndex
        {
            get
            {
                return this.arrayIndex;
            }

            set
            {
                this.arrayIndex = value;
            }
        }

        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public VariantValue Value
        {
            get
            {
                if(this.IsInternalVariable)
                {
                    return this.InternalValue;
                }

                // A write-only tag cannot read its items back, so the last value written stands in
                // for the read.
                if(this.globalDataItemData.AccessRight == AccessRights.Write)
                {
                    return this.ApplyReadOffsetAndGainTransformation(this.InternalValue);
                }

                foreach (var dataItem in this.DataItems)
                {
                    var accessRight = this.GetAccessRight(dataItem);

                    // Skips an item only when its right is neither `NoneAccess` nor includes the
                    // `Read` flag, e.g. a right of exactly `Write`; the first item that passes
                    // decides the result and the loop ends there.
                    if (accessRight != AccessRights.NoneAccess && (accessRight & AccessRights.Read) != AccessRights.Read)
                    {
                        continue;
                    }

                    var indirectValue = dataItem.Value;

                    // A null item value stays null, and a raw object is wrapped, so the
                    // transformation always receives a `VariantValue` or null.
                    VariantValue readBackValue = indirectValue == null ? null : (indirectValue as VariantValue ?? new VariantValue(indirectValue));

                    return this.ApplyReadOffsetAndGainTransformation(readBackValue);
                }

                // Reached only when every connected item was skipped for lacking read access.
                return this.ApplyReadOffsetAndGainTransformation(this.InternalValue);
            }

            set
            {
                VariantValue variant = value;
                // `VariantValue` is a reference type, so this sets `Quality` on the caller's own
                // object; at design time the incoming quality is kept.
                if(this.IsInternalVariable && !Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
                { 
                    variant.Quality = DataQuality.Good;
                }
                // Without configuration the assignment is silently ignored.
                if(this.globalDataItemData != null)
                {
                    // The action runs only after `UpdateValue` has stored the new value, so
                    // `InternalValue` here is the new value, retyped to `DataType` and written to
                    // every connected item whatever its access right.
                    this.SetValue(variant, false, item => item.Value = this.GetTypedValue(this.InternalValue, this.globalDataItemData.DataType));
                }
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [ForceProjectSerialization]
        public Dictionary<string, string> DataItemNames
        {
            get { return this.dataItemNames; }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public BindingList<IDataItem> DataItems
        {
            get
            {
                return this.dataItems;
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        [DefaultValue("")]
        public VariantValue InitialValue
        {
            get
            {
                return this.initialValue;
            }

            set
            {
                // A value is kept only for an internal variable: null, a value given while items
                // are connected, or one whose text is empty all become null.
                VariantValue typedValue;

                // Don't proceed if there's no change in the internal value
                if(this.initialValue != null && this.initialValue.EqualsWithQuality(value))
                {
                    // Equality includes quality, so the same value with a different quality still
                    // goes on to be stored.
                    return;
                }

                if(value == null)
                {
                    typedValue = null;
                }
                else if (!this.IsInternalVariable)
                {
                    typedValue = null;
                }
                else
                {
                    if(string.IsNullOrEmpty(value.ToString()))
                    {
                        typedValue = null;
                    }
                    else if(this.globalDataItemData != null && this.globalDataItemData.GlobalDataTypeOrDataTypeIfDefault != BeDataSource.BEDATATYPE.VT_EMPTY)
                    {
                        // Converted to the global data type when one is configured; otherwise a
                        // new `VariantValue` wraps the given one.
                        typedValue = this.GetTypedValue(value);
                    }
                    else
                    {
                        typedValue = new VariantValue( value );
                    }
                }

                // `PropertyChanged` fires only when the result differs from the stored value under
                // `VariantValue`'s `!=` comparison.
                if(typedValue != this.initialValue)
                {
                    this.initialValue = typedValue;
                    FirePropertyChanged( "InitialValue" );
                }
            }
        }

        [PeldevioBrowsable(false)]
        [DefaultValue(true)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [ForceProjectSerialization]
        public virtual bool PreventDuplicateEvents
        {
            get
            {
                return this.preventDuplicateEvents;
            }

            // Equal values return early, so the data items are not touched again.
            set
            {
                if (this.preventDuplicateEvents == value)
                {
                    return;
                }

                this.preventDuplicateEvents = value;

                // Pushes the flag to the items already connected; items added later receive it in
                // `SetupNewQueuedDataItem`.
                this.SetPropertyInDataItemsRecursively(item => item.PreventDuplicateEvents = this.PreventDuplicateEvents);
            }
        }


        #region Interfaces properties

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.DataItemNames"/>.
        /// </summary>
        Dictionary<string, string> IGlobalDataSubItem.DataItemNames
        {
            get { return this.dataItemNames; }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.DataItems"/>.
        /// </summary>
        BindingList<IDataItem> IGlobalDataSubItem.DataItems
        {
            get
            {
                return this.DataItems;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.InternalValue"/>.
        /// </summary>
        VariantValue IGlobalDataSubItem.InternalValue
        {
            get
            {
                return this.InternalValue;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.TriggerValue"/>.
        /// </summary>
        VariantValue IGlobalDataSubItem.TriggerValue
        {
            get
            {
                return this.TriggerValue;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.InitialValue"/>.
        /// </summary>
        VariantValue IGlobalDataSubItem.InitialValue
        {
            get
            {
                return this.InitialValue;
            }

            set
            {
                this.InitialValue = value;
            }
        }

        /// <summary>
        /// Maps straight to the public `ArrayIndex` property.
        /// </summary>
        int IGlobalDataSubItem.ArrayIndex
        {
            get
            {
                return this.ArrayIndex;
            }

            set
            {
                this.ArrayIndex = value;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.IsArrayTagValid"/>.
        /// </summary>
        bool IGlobalDataSubItem.IsArrayTagValid
        {
            get
            {
                return this.IsArrayTagValid;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.ActivatedFromGlobalDataItem"/>.
        /// </summary>
        bool IGlobalDataSubItem.ActivatedFromGlobalDataItem
        {
            get
            {
                return this.activatedFromGlobalDataItem;
            }
            set
            {
                this.activatedFromGlobalDataItem = value;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.IsQualityChanged"/>.
        /// </summary>
        bool IGlobalDataSubItem.IsQualityChanged
        {
            get
            {
                return this.IsQualityChanged;
            }

            set
            {
                this.IsQualityChanged = value;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.IsInitialized"/>.
        /// </summary>
        bool IGlobalDataSubItem.IsInitialized
        {
            // Write-only through the interface; the class reads the flag only through its private
            // getter.
            set
            {
                this.IsInitialized = value;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.GlobalDataItemData"/>.
        /// </summary>
        IGlobalDataItemData IGlobalDataSubItem.GlobalDataItemData
        {
            // The only way configuration reaches this object from outside, so callers must set it
            // before using most other members.
            set
            {
                this.GlobalDataItemData = value;
            }
        }

        /// <summary>
        /// Applies to original <see cref="IGlobalDataSubItem.PreventDuplicateEvents"/>.
        /// </summary>
        bool IGlobalDataSubItem.PreventDuplicateEvents
        {
            get
            {
                return this.PreventDuplicateEvents;
            }

            set
            {
                this.PreventDuplicateEvents = value;
            }
        }

        #endregion

        #region Interfaces events

        /// <summary>
        /// The interface events forward to the protected virtual events, so a subclass that
        /// overrides an event also receives subscriptions made through the interface.
        /// </summary>
        event EventHandler IGlobalDataSubItem.AccessDenied
        {
            add
            {
                this.AccessDenied += value;
            }

            remove
            {
                this.AccessDenied -= value;
            }
        }

        event EventHandler IGlobalDataSubItem.ValueOff
        {
            add
            {
                this.ValueOff += value;
            }

            remove
            {
                this.ValueOff -= value;
            }
        }

        event EventHandler IGlobalDataSubItem.ValueOn
        {
            add
            {
                this.ValueOn += value;
            }

            remove
            {
                this.ValueOn -= value;
            }
        }

        event EventHandler<ValueChangedEventArgs> IGlobalDataSubItem.ValueChangeOrError
        {
            add
            {
                this.ValueChangeOrError += value;
            }

            remove
            {
                this.ValueChangeOrError -= value;
            }
        }

        event EventHandler<ValueChangedEventArgs> IGlobalDataSubItem.ValueChange
        {
            add
            {
                this.ValueChange += value;
            }

            remove
            {
                this.ValueChange -= value;
            }
        }

        event EventHandler<ValueChangedEventArgs> IGlobalDataSubItem.SetpointValueChange
        {
            add
            {
                this.SetpointValueChange += value;
            }

            remove
            {
                this.SetpointValueChange -= value;
            }
        }

        event EventHandler<ValueChangedEventArgs> IGlobalDataSubItem.QualityChange
        {
            add
            {
                this.QualityChange += value;
            }

            remove
            {
                this.QualityChange -= value;
            }
        }

        #endregion

        #region Interfaces methods

        void IGlobalDataSubItem.AddDataItem(IDataItem dataItem)
        {
            this.AddDataItem(dataItem);
        }

        void IGlobalDataSubItem.ReplaceDataItem(IDataItem dataItem)
        {
            this.ReplaceDataItem(dataItem);
        }

        void IGlobalDataSubItem.BatchRead()
        {
            this.BatchRead();
        }

        void IGlobalDataSubItem.RemoveDataItems()
        {
            this.RemoveDataItems();
        }

        bool IGlobalDataSubItem.BatchWrite(object value, bool forceWrite, bool isDataExchange)
        {
            return this.BatchWrite(value, forceWrite, isDataExchange);
        }

        bool IGlobalDataSubItem.BatchWriteForDataExchange(object value)
        {
            return this.BatchWriteForDataExchange(value);
        }

        void IDisposable.Dispose()
        {
            this.Dispose(true);
        }

        void IGlobalDataSubItem.UpdateInternalValueOnBatchWrite(object value)
        {
            this.UpdateInternalValueOnBatchWrite(value);
        }

        /// <summary>
        /// Forwards under a different name: the action runs on each item whose right includes
        /// `Write`.
        /// </summary>
        void IGlobalDataSubItem.ExchangeValueRecursively(Action<IDataItem> action)
        {
            this.ActionRecursivelyOnWriteAccess(action);
        }

        void IGlobalDataSubItem.RecursiveActionOnReadAccess(Action<IDataItem> action)
        {
            this.RecursiveActionOnReadAccess(action);
        }

        void IGlobalDataSubItem.RecursiveActionOnReadAndNoneAccess(Action<IDataItem> action)
        {
            // Covers items whose right includes `Read` and items with `NoneAccess`.
            this.RecursiveActionReadAndNoneAccess(action);
        }

        void IGlobalDataSubItem.SetValue(VariantValue value, bool forceValueUpdate, Action<IDataItem> action)
        {
            this.SetValue(value, forceValueUpdate, action);
        }

        bool IGlobalDataSubItem.UpdateValue(VariantValue value, IDataItem valueSource, bool forceReadOnlyUpdate, bool forceValueUpdate)
        {
            return this.UpdateValue(value, valueSource, forceReadOnlyUpdate, forceValueUpdate);
        }

        VariantValue IGlobalDataSubItem.GetDefaultValue()
        {
            return this.GetDefaultValue();
        }

        void IGlobalDataSubItem.UpdateInternalValue()
        {
            this.UpdateInternalValue();
        }

        void IConnectableTag.ConnectToDataItems(IDictionary<string, IDictionary<string, IDataItem>> controllers, IDictionary<string, TagOverrideInfo> overrideMap)
        {
            // Each `Add` raises `ListChanged`, which subscribes this object to the item's events
            // and applies the poll interval before `IsInitialized` becomes true.
            this.PopulateDataItemsByNames(controllers, overrideMap, item => this.DataItems.Add(item));
            this.IsInitialized = true;
        }

        void IConnectableTag.DisconnectDataItems(IDictionary<string, IDictionary<string, IDataItem>> controllers, IDictionary<string, TagOverrideInfo> overrideMap)
        {
            // Uses the same name lookup as connecting, so the same items are found after the
            // override map is applied again.
            this.PopulateDataItemsByNames(controllers, overrideMap, item =>
                {
                    item.BeDataItemCookie = 0;
                    // Removing through the list raises `ItemDeleting`, which is wired to
                    // `RemoveQueuedDataItem` and unhooks the item's events.
                    this.DataItems.Remove(item);
                });
        }

        IEnumerable<IDataItem> IConnectableTag.GetConnectedDataItems(AccessRights requiredRights)
        {
            // Reads rights straight from the configuration rather than `accessMap`, and keeps an
            // item only when it has every requested flag; e.g. requesting `Read` excludes an item
            // whose right is `Write` alone.
            return this.DataItems.Where(item => (this.globalDataItemData.GetAccessRight(item) & requiredRights) == requiredRights);
        }

        void IConnectableTag.Read()
        {
            this.ReadAllDataItems();
        }

        void IConnectableTag.BatchRead()
        {
            this.BatchRead();
        }

        bool IConnectableTag.BatchWrite(object value)
        {
            return this.BatchWrite(value);
        }

        #endregion

        #region Events

        public virtual event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Subscription is held by the helper, which raises the notifications from
                // `FirePropertyChanged`.
                this.notifyHelper.PropertyChanged += value;
            }

            remove
            {
                this.notifyHelper.PropertyChanged -= value;
            }
        }

        /// <summary>
        /// Unlike the events below, add and remove here do not take `locker`.
        /// </summary>
        protected virtual event EventHandler AccessDenied
        {
            add
            {
                this.accessDeniedEvent += value;
            }

            remove
            {
                this.accessDeniedEvent -= value;
            }
        }

        protected virtual event EventHandler ValueOn
        {
            add
            {
                lock (this.locker)
                {
                    this.valueOnEvent += value;
                }
            }

            remove
            {
                lock (this.locker)
                {
                    this.valueOnEvent -= value;
                }
            }
        }

        protected virtual event EventHandler ValueOff
        {
            add
            {
                lock (this.locker)
                {
                    this.valueOffEvent += value;
                }
            }

            remove
            {
                lock (this.locker)
                {
                    this.valueOffEvent -= value;
                }
            }
        }

        protected virtual event EventHandler<ValueChangedEventArgs> ValueChangeOrError
        {
            add
            {
                lock (this.locker)
                {
                    this.valueChangeOrErrorEvent += value;
                }
            }

            remove
            {
                lock (this.locker)
                {
                    this.valueChangeOrErrorEvent -= value;
                }
            }
        }

        protected virtual event EventHandler<ValueChangedEventArgs> QualityChange
        {
            add
            {
                lock (this.locker)
                {
                    this.qualityChangeEvent += value;
                }
            }

            remove
            {
                lock (this.locker)
                {
                    this.qualityChangeEvent -= value;
                }
            }
        }

        protected virtual event EventHandler<ValueChangedEventArgs> ValueChange
        {
            add
            {
                lock (this.locker)
                {
                    this.valueChangeEvent += value;
                }
            }

            remove
            {
                lock (this.locker)
                {
                    this.valueChangeEvent -= value;
                }
            }
        }

        protected virtual event EventHandler<ValueChangedEventArgs> SetpointValueChange
        {
            add
            {
                lock (this.locker)
                {
                    // Children are hooked only when the first handler arrives, so items raise no
                    // setpoint traffic into this object while nobody listens.
                    if (this.setpointValueChangeEvent == null)
                    {
                        this.SubscribeChildDataItemsOnSetpointValueChanged();
                    }

                    this.setpointValueChangeEvent += value;
                }
            }

            remove
            {
                lock (this.locker)
                {
                    this.setpointValueChangeEvent -= value;

                    // When the last handler is gone, every child is unhooked again;
                    // `SetupNewQueuedDataItem` follows the same null test for items added later.
                    if (this.setpointValueChangeEvent == null)
                    {
                        this.UnSubscribeChildDataItemOnSetpointValueChanged();
                    }
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Set property value for each child data item.
        /// </summary>
        /// <param name="action"> Action to change the value. </param>
        public void SetPropertyInDataItemsRecursively(Action<IDataItem> action)
        {
            // Visits each item in `DataItems` once with no access-right filter; items are not
            // descended into.
            foreach (IDataItem dataItem in this.DataItems)
            {
                action(dataItem);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
		/// Updates the internal value only.
		/// </summary>
		/// <param name="value">New incoming value.</param>
        /// <param name="valueSource">DataItem that triggered this event.</param>
        /// <param name="forceReadOnlyUpdate">Update the value even if access right is read only.</param>
        /// <param name="forceValueUpdate">Update the value even if it has not changed.</param>
        /// <returns>True - if value has changed.</returns>
        protected bool UpdateValue(VariantValue value, IDataItem valueSource, bool forceReadOnlyUpdate, bool forceValueUpdate)
        {
            // For a tag with access right `Read`, a change is refused unless forced: an update
            // coming from a data item returns false quietly, and a caller's write fires
            // `AccessDenied` and re-announces the current `Value`.
            VariantValue newInternalValue;

            if(this.globalDataItemData.AccessRight == AccessRights.Read)
            {
                if (forceReadOnlyUpdate == false)
                {
                    if (valueSource != null)
                    {
                        return false;
                    }

                    this.FireAccessDenied();

                    this.FireValueChange(this.Value);
                    return false;
                }
            }

            // Stored values use the global data type (`GlobalDataTypeOrDataTypeIfDefault`);
            // `GetTypedValue` returns a non-null result for any input, so the comparison below
            // cannot hit a null receiver.
            newInternalValue = this.GetTypedValue(value);

            // Read from the field before the `InternalValue` getter runs, so it is null until a
            // value has been stored or read, even though the getter then fills in a default.
            VariantValue oldValue = this.internalValue;
            bool changed = newInternalValue.EqualsWithQuality(this.InternalValue) == false;

            // With `forceValueUpdate`, an identical value is still stored and reported as changed.
            if (forceValueUpdate == false && changed == false)
            {
                return false;
            }

            lock (this.triggerLocker)
            {
                // The trigger copy is typed to `DataType`, which can differ from the global type
                // used for `internalValue`.
                this.internalTriggerValue = this.GetTypedValue(value, this.globalDataItemData.DataType);
                this.internalValue = newInternalValue;
            }

            // Events are raised here only for internal variables that are not write-only;
            // connected tags raise theirs from the data item handlers instead.
            if (this.IsInternalVariable && this.globalDataItemData.AccessRight != AccessRights.Write)
            {
                // Fired in this order: on/off edge first, then `ValueChangeOrError`, then
                // `ValueChange`.
                this.FireValueOnOrOff(oldValue, newInternalValue);

                this.FireValueChangeOrError(this.InternalValue);

                this.FireValueChange(this.internalValue);
            }
            return true;
        }

        protected void ExchangeValue(VariantValue value, IDataItem valueSource)
        {
            // Typed to the device data type and recorded as the trigger value before anything is
            // pushed to the items.
            VariantValue typedValue = this.GetTypedValue(value, this.globalDataItemData.DataType);

            this.internalTriggerValue = typedValue;
            
            // With no trigger configured, the value goes at once to every write-capable item
            // except the one that produced it, so the source does not receive its own value back.
            if (this.globalDataItemData.Trigger.IsNone)
            {
                this.ActionRecursivelyOnWriteAccess(item =>
                                                        {
                                                            if (!ReferenceEquals(item, valueSource))
                                                            {
                                                                item.Value = typedValue;
                                                            }
                                                        });
            }
        }

        /// <summary>
        /// Types to the global data type when one is configured, else to the item data type (per
        /// the property name).
        /// </summary>
        protected VariantValue GetTypedValue(VariantValue variantValue)
        {
            return this.GetTypedValue(variantValue, this.globalDataItemData.GlobalDataTypeOrDataTypeIfDefault);
        }

        protected VariantValue GetTypedValue(VariantValue variantValue, BeDataSource.BEDATATYPE dataType)
        {
            // A value whose CLR type already matches `dataType` is returned as the same instance;
            // anything else, including null, is converted.
            if (!this.IsValueTypeConvertible(variantValue, dataType))
            {
                object newValue = null;
                DataQuality quality;

                if (variantValue != null)
                {
                    newValue = variantValue.Value;
                    quality = variantValue.Quality;
                }
                else
                {
                    // A null input keeps no value and is marked with `UnknownInitialValue` quality
                    // before conversion is tried.
                    quality = DataQuality.UnknownInitialValue;
                }

                try
                {
                    // The original quality travels with the converted value, e.g. a short 5 with
                    // Good quality for `VT_I4` becomes the int 5 with Good quality.
                    return new VariantValue(Peldevio.ApplicationFramework.Common.Utilities.BEDATATYPEConverter.ConvertValueByBEDATATYPE(newValue, dataType), quality);
                }
                catch (InvalidCastException exception)
                {
                    // Only `InvalidCastException` is handled here; other conversion exceptions
                    // reach the caller.
                    Log.Error(string.Format(StringLiterals.UnexpectedFormatException, dataType), exception);
                }

                // A failed conversion yields the tag default, not the rejected value.
                return this.GetDefaultValue(dataType);
            }

            return variantValue;
        }

        /// <summary>
        /// Precedence: the stored non-volatile value (internal variables only), then
        /// `InitialValue`, then the type's built-in default; the first two are converted to
        /// `dataType`.
        /// </summary>
        protected VariantValue GetDefaultValue(BeDataSource.BEDATATYPE dataType)
        {
            VariantValue expressionResult = this.GetNonVolatileValue();

            if (expressionResult != null)
            {
                return this.GetTypedValue(expressionResult, dataType);
            }
            else if (this.InitialValue != null)
            {
                return this.GetTypedValue(this.InitialValue, dataType);
            }

            return new VariantValue(BEDATATYPEConverter.GetDefaultValue(dataType));
        }

        /// <summary>
        /// Batch read value from connected dataitems
        /// </summary>
        protected void BatchRead()
        {
            // Only items whose right includes `Read` or is `NoneAccess` take part.
            this.RecursiveActionReadAndNoneAccess(item => item.BatchRead());
        }

        /// <summary>
        /// Batch write value in connected dataitems 
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected bool BatchWrite(object value)
        {
            // The ordinary batch write: data exchange is off, so items with `NoneAccess` are
            // written too.
            return this.BatchWrite(value, false, false);
        }

        /// <summary>
        /// Batch write value in connected dataitems 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="forceWrite">force the write operation</param>
        /// <returns></returns>
        protected virtual bool BatchWrite(object value, bool forceWrite, bool isDataExchange)
        {
            // The result is true only when every written item's `BatchWrite` returns true.
            var allItemsAreReady = true;

            foreach (var item in this.DataItems)
            {
                var accessRight = this.GetAccessRight(item);

                // Only a right of exactly `Read` is skipped; a right that includes `Read` together
                // with other flags is written.
                if (accessRight == AccessRights.Read)
                {
                    continue;
                }

                if (isDataExchange && accessRight == AccessRights.NoneAccess)
                {
                    continue;
                }

                // E.g. with Gain 2 and Offset 10 on a numeric tag, writing 30 sends (30 − 10) / 2
                // = 10 to each item.
                var writeable = this.ApplyWriteOffsetAndGainTransformation(new VariantValue(value));

                if(!item.BatchWrite(writeable.Value))
                {
                    allItemsAreReady = false;
                }
            }

            // Returns at once unless no items are connected; in that case the loop did nothing and
            // the result is true.
            this.UpdateInternalValueOnBatchWrite(value);

            return allItemsAreReady;
        }

        /// <summary>
        /// Updates GlobalDataItem with DataItem.BatchWrite(...) as written value and does not send it immediately to its connections. 
        /// </summary>
        /// <param name="value">Source value to set</param>
        /// <returns>
        /// <c>True</c> if batch present value is ready for process.
        /// <c>False</c> if all batch process is not ready yet.
        /// </returns>
        protected virtual bool BatchWriteForDataExchange(object value)
        {
            // With data exchange on, items with `NoneAccess` are skipped as well as read-only
            // items.
            return BatchWrite(value, false, true);
        }

        protected virtual void UpdateInternalValueOnBatchWrite(object value)
        {
            // Connected tags keep their value from item events, so only an internal variable is
            // updated here.
            if (!this.IsInternalVariable)
            {
                return;
            }

            VariantValue newValue = this.GetTypedValue(new VariantValue(value));
            if (this.InternalValue == newValue)
            {
                return;
            }

            this.internalValue = newValue;
            // Only `ValueChange` is raised; unlike `UpdateValue`, no on/off edge,
            // `ValueChangeOrError` or audit-trail entry is produced.
            this.FireValueChange(this.InternalValue);
        }


        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Items are removed while the list handlers are still attached, so `ItemDeleting`
                // still unhooks each item's events; the handlers are detached only afterwards.
                this.RemoveDataItems();

                if (this.dataItems != null)
                {
                    // detatch from binding list
                    this.dataItems.ListChanged -= this.DataItems_ListChanged;

                    ((IExtendedBindingList<IDataItem>)this.dataItems).ItemDeleting -= this.DataItems_ItemDeleting;
                }
            }
        }

        protected virtual void RemoveDataItems()
        {
            if(this.dataItems != null)
            {
                // Iterates a snapshot because removing from the `BindingList` while enumerating it
                // would invalidate the enumerator; `DataItemNames` is left unchanged.
                foreach(IDataItem dataItem in this.DataItems.ToList() )
                {
                    dataItem.DataSourceContainer.RemoveDataItem( dataItem as IDataItemBase );
                    this.DataItems.Remove( dataItem );
                }
            }
        }

        /// <summary>
        /// Replace a replacement data item by another data item processing in place
        /// all changes on the dataItemNames dictionary
        /// </summary>
        /// <param name="dataItem">The new data item</param>
        protected virtual void ReplaceDataItem(IDataItem dataItem)
        {
            // Items without a name or without a container name are ignored entirely.
            if (string.IsNullOrEmpty(dataItem.Name))
            {
                return;
            }

            if (string.IsNullOrEmpty(dataItem.DataSourceContainer.Name))
            {
                return;
            }

            // E.g. with PLC1→D0 stored and a new item D5 on PLC1, the PLC1 entry and the D0 item
            // are removed, then `AddDataItem` records PLC1→D5; `SingleOrDefault` expects at most
            // one matching item.
            string keyName;

            // try to get the object under the key being the name of the data source container
            if (this.DataItemNames.TryGetValue(dataItem.DataSourceContainer.Name, out keyName))
            {
                // remove this key as the key of the dictionary
                this.DataItemNames.Remove(dataItem.DataSourceContainer.Name);

                // try to get and remove the object having the same name of the dataitem
                IDataItem same = this.DataItems.SingleOrDefault(item => item.Name == keyName && item.DataSourceContainer.Name == dataItem.DataSourceContainer.Name);
                if (same != null)
                {
                    this.DataItems.Remove(same);
                }
            }

            // add the new item
            this.AddDataItem(dataItem);
        }

        protected virtual void AddDataItem(IDataItem dataItem)
        {
            // if the item has a name and its data source container has a name
            if (dataItem.Name != null)
            {
                // The key is removed first in `ReplaceDataItem` because `Dictionary.Add` throws
                // when a controller already has an entry; the item itself is added to the list
                // even when either name is null.
                if (dataItem.DataSourceContainer.Name != null)
                {
                    this.DataItemNames.Add(dataItem.DataSourceContainer.Name, dataItem.Name);
                }
            }

            // set the item in the array
            this.DataItems.Add(dataItem);
        }

        #endregion


        #region Init

        /// <summary>
        /// Initialize this.dataItems.
        /// </summary>
        private void Initialize()
        {
            // Initialize data items
            this.dataItems = new ExtendedBindingList<IDataItem>();
            // The list handlers are attached before any item can be added, so every item added
            // later is subscribed.
            this.dataItemNames = new Dictionary<string, string>();
            this.dataItems.ListChanged += this.DataItems_ListChanged;
            ((IExtendedBindingList<IDataItem>)this.dataItems).ItemDeleting += this.DataItems_ItemDeleting;

            this.notifyHelper = new NotifyPropertyChangedHelperCF(this);
            this.accessMap = new Dictionary<IDataItem, AccessRights>();
            // Set through the property: the field starts false, so the setter runs, though with no
            // items yet it only stores the flag.
            this.PreventDuplicateEvents = true;
        }

        #endregion // Init

        #region notifyHelper
        private void FirePropertyChanged(string propertyName)
        {
            this.notifyHelper.FirePropertyChanged(propertyName);
        }
        #endregion // notifyHelper

        #region Update Value
  
        private void SetValue(VariantValue value, bool forceValueUpdate, Action<IDataItem> action)
        {
            // The write transformation comes first, so the stored value is in device units and the
            // `Value` getter's read transformation turns it back, e.g. 30 is stored as 10 with
            // Gain 2 and Offset 10.
            value = this.ApplyWriteOffsetAndGainTransformation(value);

            VariantValue oldValue = this.InternalValue;

            // A value with no known origin is promoted to Good for internal or write-only tags,
            // which have no device to report quality.
            if (value.Quality == DataQuality.UnknownInitialValue
                && (this.IsInternalVariable || this.globalDataItemData.AccessRight == AccessRights.Write))
            {
                value.Quality = DataQuality.Good;
            }

            try
            {
                if (this.UpdateValue(value, null, false, forceValueUpdate))
                {
                    // Audit logging and the push to the items happen only when `UpdateValue`
                    // accepted the value.
                    this.LogChangesToAuditTrail(oldValue, this.InternalValue, forceValueUpdate);

                    this.SetPropertyInDataItemsRecursively(action);
                }
            }
            catch (Exception exception)
            {
                // Any exception, including one from an item setter, puts back the previous
                // internal value and is logged, not rethrown.
                this.internalValue = oldValue;
                Log.Error(string.Format(StringResolver.Resolve(string.Empty, 58080), this.globalDataItemData.Name), exception);
            }
        }

        /// <summary>
        /// Converts the internal value to the data type of the tag.
        /// </summary>
        private void UpdateInternalValue()
        {
            // Re-types the stored value to the current global data type, e.g. after the tag's type
            // setting changes.
            this.internalValue = this.GetTypedValue(this.InternalValue);
        }

        private void FireValueOnOrOff(VariantValue oldValue, VariantValue newValue)
        {
            // Edges are detected only between two numeric values; the first value ever stored (old
            // null) produces none.
            if (oldValue == null || !oldValue.IsNumeric || !newValue.IsNumeric)
            {
                return;
            }

            if (oldValue.IsInteger && newValue.IsInteger)
            {
                // Two integers compare as `Int64`, e.g. 0 → 5 raises `ValueOn` and 3 → 0 raises
                // `ValueOff`; any other mix, such as 0 → 0.5, goes through `double`.
                this.FireValueOnOrOffByZero(Convert.ToInt64(oldValue.Value), Convert.ToInt64(newValue.Value), 0L);
                return;
            }

            this.FireValueOnOrOffByZero(Convert.ToDouble(oldValue.Value), Convert.ToDouble(newValue.Value), 0d);
        }

        private void FireValueOnOrOffByZero<T>(T oldValue, T newValue, T zero)
        {
            // `Equals` compares boxed values, so all three arguments must share one type, which
            // both callers ensure; a change between two non-zero values, e.g. 2 → 7, raises
            // nothing.
            if (oldValue.Equals(zero) && !newValue.Equals(zero))
            {
                this.FireValueOn();
                return;
            }

            if (!oldValue.Equals(zero) && newValue.Equals(zero))
            {
                this.FireValueOff();
            }
        }

        #endregion

        #region Log to audit trail Support

        private void LogChangesToAuditTrail(object oldValue, VariantValue newValue, bool forceValueUpdate)
        {
            // Logging requires the tag's audit flag and an available audit service.
            if (!this.globalDataItemData.LogToAuditTrail)
            {
                // We don't log for this item
                return;
            }

            if (this.AuditTrailService == null)
            {
                return;
            }

            if (oldValue == null)
            {
                // A missing old value is logged as 0.
                oldValue = 0;
            }

            VariantValue oldVariantValue = new VariantValue(oldValue);

            /* Log only if value changes. If this is not done, then value will be also
             * logged when it is same for example (0 == 0.0).
            * Compare unconverted values since they represents actual values.
            */
            if (!forceValueUpdate)
            {
                // Unless forced, an entry is written only when the untransformed old and new
                // values differ.
                if (oldVariantValue.Equals(newValue))
                {
                    return;
                }
            }

            // Both values are logged in read-transformed (engineering) units, e.g. stored 10 with
            // Gain 2 and Offset 10 is logged as 30.
            oldVariantValue = this.ApplyReadOffsetAndGainTransformation(oldVariantValue);

            newValue = this.ApplyReadOffsetAndGainTransformation(newValue);
            
            string message = this.CollectAndUpdateChanges(oldVariantValue, newValue);

            // Issue logging
            this.AuditTrailService.LogDataItemChanged(this.globalDataItemData.Name, message, oldVariantValue, newValue);
        }

        /// <summary>
        /// Checks have relevant descriptions been set for <see cref="GlobalDataItem"/> and formats supplied message accordingly.
        /// </summary>
        /// <param name="oldValue">Old value</param>
        /// <param name="newValue">New value</param>
        /// <returns>Message</returns>
        private string CollectAndUpdateChanges(VariantValue oldValue, VariantValue newValue)
        {
            // A found description is used as a format string, with {0} the old value and {1} the
            // new one; with no description the message is empty.
            var resultingString = this.GetDescriptionByValue(newValue);

            return !string.IsNullOrEmpty(resultingString) 
                ? string.Format(resultingString, oldValue, newValue)
                : string.Empty;
        }

        /// <summary>
        /// Get description from the <see cref="IAuditTrailDescriptions"/> class.
        /// </summary>
        /// <param name="value">Value to translate to text</param>
        /// <returns>Text</returns>
        private string GetDescriptionByValue(VariantValue value)
        {
            // A found descriptions object is kept; when none is found, the reflection lookup runs
            // again on every call.
            if(this.auditTrailDescriptions == null)
            {
                // The description is chosen by the new value converted to double.
                this.auditTrailDescriptions = this.GetAuditTrailDescriptions();
            }

            // if no descriptions have been set, just return the text.
            return this.auditTrailDescriptions == null ? string.Empty : this.auditTrailDescriptions.GetDescription(value.Double);
        }

        /// <summary>
        /// Get IAuditTrailDescriptions from currently cached assemblies.
        /// </summary>
        /// <returns>Class inheriting IAuditTrailDescriptions or null if class is not found.</returns>
        private IAuditTrailDescriptions GetAuditTrailDescriptions()
        {
            Type instanceType = null;

            var assembly = PeldevioApplication.GetEntryAssembly();

            if (assembly == null)
            {
                return null;
            }

            // The class name combines two resolved text resources with the tag name, so each tag
            // can have its own descriptions class.
            string classFullName = string.Format(CultureInfo.InvariantCulture, "{0}.AuditTrailDescriptions.{1}.{2}", StringResolver.Resolve(string.Empty, 59698), StringResolver.Resolve(string.Empty, 57519), this.globalDataItemData.Name);

            instanceType = assembly.GetType(classFullName);

            if (instanceType == null)
            {
                return null;
            }

            // Requires a public parameterless constructor; a type that does not implement
            // `IAuditTrailDescriptions` yields null.
            return Activator.CreateInstance(instanceType) as IAuditTrailDescriptions;
        }
                
        #endregion

        #region Events

        /// <summary>
        /// Each Fire method returns when nobody subscribed and otherwise invokes the handlers
        /// synchronously with this object as sender.
        /// </summary>
        private void FireAccessDenied()
        {
            if (this.accessDeniedEvent == null)
            {
                return;
            }

            this.accessDeniedEvent(this, EventArgs.Empty);
        }

        private void FireValueOn()
        {
            if (this.valueOnEvent == null)
            {
                return;
            }

            this.valueOnEvent(this, EventArgs.Empty);
        }

        private void FireValueOff()
        {
            if (this.valueOffEvent == null)
            {
                return;
            }

            this.valueOffEvent(this, EventArgs.Empty);
        }

        private void FireSetpointValueChange(VariantValue newValue)
        {
            if (this.setpointValueChangeEvent == null)
            {
                return;
            }

            this.setpointValueChangeEvent(this, new ValueChangedEventArgs(newValue));
        }

        private void FireValueChange(VariantValue newValue)
        {
            if (this.valueChangeEvent == null)
            {
                return;
            }

            this.valueChangeEvent(this, new ValueChangedEventArgs(newValue));
        }

        private void FireValueChangeOrError(object newValue)
        {
            if (this.valueChangeOrErrorEvent == null)
            {
                return;
            }

            this.valueChangeOrErrorEvent(this, new ValueChangedEventArgs(newValue));
        }

        private void FireQualityChange(VariantValue newValue)
        {
            if (this.qualityChangeEvent == null)
            {
                return;
            }

            this.qualityChangeEvent(this, new ValueChangedEventArgs(newValue));
        }
        #endregion // Events

        #region Recursive action

        private void ActionRecursivelyOnWriteAccess(Action<IDataItem> action)
        {
            foreach (var dataItem in this.DataItems)
            {
                // Any right that includes the `Write` flag qualifies, not only an exact `Write`.
                if ((this.GetAccessRight(dataItem) & AccessRights.Write) == AccessRights.Write)
                {
                    action(dataItem);
                }
            }
        }

        private void ActionRecursivelyOnReadAccess(Action<IDataItem> action, IDataItem item)
        {
            if (item == null)
            {
                return;
            }

            if ((this.GetAccessRight(item) & AccessRights.Read) == AccessRights.Read)
            {
                action(item);
            }
        }

        private void ActionRecursivelyOnReadAndNoneAccess(Action<IDataItem> action, IDataItem item)
        {
            if (item == null)
            {
                return;
            }

            var accessRight = this.GetAccessRight(item);
            // `NoneAccess` is treated like read access throughout, so such items feed values and
            // raise events.
            if (accessRight == AccessRights.NoneAccess || (accessRight & AccessRights.Read) == AccessRights.Read)
            {
                action(item);
            }
        }

        private void RecursiveActionOnReadAccess(Action<IDataItem> action)
        {
            foreach (var dataItem in this.DataItems)
            {
                this.ActionRecursivelyOnReadAccess(action, dataItem);
            }
        }

        private void RecursiveActionReadAndNoneAccess(Action<IDataItem> action)
        {
            foreach (var dataItem in this.DataItems)
            {
                this.ActionRecursivelyOnReadAndNoneAccess(action, dataItem);
            }
        }

        private AccessRights GetAccessRight(IDataItem dataItem)
        {
            AccessRights accessRight;
            // The first lookup for an item asks the configuration and caches the answer for every
            // later call.
            if (!this.accessMap.TryGetValue(dataItem, out accessRight))
            {
                accessRight = this.globalDataItemData.GetAccessRight(dataItem);
                this.accessMap[dataItem] = accessRight;
            }

            return accessRight;
        }

        #endregion

        #region GlobalDataItemData initialization and checks method

        private void PopulateDataItemsByNames(
            IDictionary<string, IDictionary<string, IDataItem>> controllers
            , IDictionary<string, TagOverrideInfo> overrideMap
            , Action<IDataItem> action)
        {
            // Runs first because an override can replace all of `DataItemNames` before the names
            // are resolved.
            this.ApplyOverrideMapForDataItems(overrideMap);

            foreach (var itemEntry in this.DataItemNames)
            {             
                IDictionary<string, IDataItem> dataItems;
                // A controller absent from the map is skipped without logging, while a known
                // controller missing the named item logs a warning.
                if (!controllers.TryGetValue(itemEntry.Key, out dataItems))
                {
                    continue;
                }

                IDataItem dataItem;

                if (!dataItems.TryGetValue(itemEntry.Value, out dataItem))
                {
                    Log.WarnFormat(StringLiterals.ItemFailedToConnectBecauseControllerNotFound, itemEntry.Value, itemEntry.Key, this.globalDataItemData.Name);
                    continue;
                }

                action(dataItem);
            }
        }


        private void ApplyOverrideMapForDataItems(IDictionary<string, TagOverrideInfo> overrideMap)
        {
            if(overrideMap == null || overrideMap.Count == 0)
            {
                return;
            }

            TagOverrideInfo overrideInfo;

            // Only an override keyed by this tag's name applies; when one exists, every stored
            // controller mapping is discarded and replaced, and the change stays in
            // `DataItemNames`.
            if(!overrideMap.TryGetValue(this.globalDataItemData.Name, out overrideInfo))
            {
                return;
            }
            this.DataItemNames.Clear();

            foreach(var address in overrideInfo.Addresses)
            {      
                // When two override addresses name the same controller, the first is kept and an
                // error is logged for each later one.
                if(this.DataItemNames.ContainsKey(address.ControllerName))
                {
                    Log.Error(StringLiterals.DuplicateEntryFoundInTags);
                    continue;
                }
                
                this.DataItemNames.Add(address.ControllerName, address.AssociatedDataItemName);
            }
        }

        #endregion

        #region DataItem handlers

        private void DataItems_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Only additions need wiring here; removals are handled through `ItemDeleting` before
            // the item leaves the list.
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                IDataItem newValue = (sender as BindingList<IDataItem>)[e.NewIndex];
                this.SetupNewQueuedDataItem(newValue);
            }
        }

        private void DataItems_ItemDeleting(object sender, Peldevio.ApplicationFramework.Interfaces.Events.ItemEventArgs<IDataItem> e)
        {
            this.RemoveQueuedDataItem(e.Item);            
        }

        private void RemoveQueuedDataItem(IDataItem dataItem)
        {
            // Removing a handler that was never added is a no-op for .NET events, so the setpoint
            // handler can be removed unconditionally.
            dataItem.QualityChange      -= this.DataItem_QualityChange;
            dataItem.ValueChange        -= this.DataItem_ValueChange;
            dataItem.ValueChangeOrError -= this.DataItem_ValueChangeOrError;
            dataItem.ValueOn            -= this.DataItem_ValueOn;
            dataItem.ValueOff           -= this.DataItem_ValueOff;
            dataItem.SetpointValueChange -= this.DataItem_SetpointValueChange;
        }

        private void SetupNewQueuedDataItem(IDataItem dataItem)
        {
            if (this.globalDataItemData.PollGroup != null)
            {
                // The poll interval is applied before any event is hooked, and only when a poll
                // group is configured.
                dataItem.UpdateRate = this.globalDataItemData.PollGroup.Interval;
            }

            dataItem.ValueChange        += this.DataItem_ValueChange;
            dataItem.ValueChangeOrError += this.DataItem_ValueChangeOrError;
            dataItem.QualityChange      += this.DataItem_QualityChange;
            dataItem.ValueOn            += this.DataItem_ValueOn;
            dataItem.ValueOff           += this.DataItem_ValueOff;

            dataItem.PreventDuplicateEvents = this.PreventDuplicateEvents;

            // Matches the lazy scheme of the `SetpointValueChange` accessor, so a new item is
            // hooked only while someone listens.
            if (this.setpointValueChangeEvent != null)
            {
                dataItem.SetpointValueChange += this.DataItem_SetpointValueChange;
            }
        }

        private void SubscribeChildDataItemsOnSetpointValueChanged()
        {
            foreach (IDataItem dataItem in this.DataItems)
            {
                dataItem.SetpointValueChange += this.DataItem_SetpointValueChange;
            }
        }

        private void UnSubscribeChildDataItemOnSetpointValueChanged()
        {
            foreach (IDataItem dataItem in this.DataItems)
            {
                dataItem.SetpointValueChange -= this.DataItem_SetpointValueChange;
            }
        }

        private void DataItem_QualityChange(object sender, Core.Api.DataSource.ValueChangedEventArgs e)
        {
            // Notifications without a `VariantValue` or from a non-item sender are ignored.
            VariantValue newValue = e.Value as VariantValue;
            if (newValue == null)
            {
                return;
            }

            IDataItem item = sender as IDataItem;
            if (item == null)
            {
                return;
            }

            this.IsQualityChanged = true;

            this.UpdateAndExchangeValue(newValue, item);

            // A value is announced through `ValueChange` only once its quality is Good, while
            // `QualityChange` fires for every quality.
            if (newValue.Quality == DataQuality.Good)
            {
                this.RaiseValueChange(newValue, item);
            }

            this.FireQualityChange(newValue);

            // Reset after the events so that handlers running inside them still see the flag set.
            this.IsQualityChanged = false;
        }

        private void DataItem_ValueChange(object sender, ValueChangedEventArgs e)
        {
            IDataItem item = sender as IDataItem;
            if (item == null)
            {
                return;
            }

            // Hard cast: an item raising a non-`VariantValue` here throws `InvalidCastException`.
            VariantValue newValue = (VariantValue)e.Value;

            this.UpdateAndExchangeValue(newValue, item);

            this.RaiseValueChange(newValue, item);
        }

        private void UpdateAndExchangeValue(VariantValue newValue, IDataItem item)
        {
            if (this.globalDataItemData.AccessRight != AccessRights.Write)
            {
                // Write-only tags skip this step; for a tag with access right `Read`,
                // `UpdateValue` returns false because a source item is given, so `Value` reads the
                // item directly instead.
                this.ActionRecursivelyOnReadAndNoneAccess(x => this.UpdateValue(newValue, x, false, false), item);
            }

            // Only a readable source item passes its value on to the other write-capable items.
            this.ActionRecursivelyOnReadAccess(x => this.ExchangeValue(newValue, x), item);
        }

        private void RaiseValueChange(VariantValue newValue, IDataItem item)
        {
            if (this.globalDataItemData.AccessRight == AccessRights.Write)
            {
                return;
            }

            // The item's raw value is announced, without read transformation, and only when the
            // source item is readable or has `NoneAccess`.
            this.ActionRecursivelyOnReadAndNoneAccess(x => this.FireValueChange(newValue), item);
        }

        /// <summary>
        /// Read all data items in data source
        /// </summary>
        private void ReadAllDataItems()
        {
            // Reads the same item set as `BatchRead`, one item at a time.
            this.RecursiveActionReadAndNoneAccess(delegate(IDataItem x) { x.Read(); });
        }
        #endregion

        #region SetpointValueChange

        private void DataItem_ValueOn(object sender, EventArgs e)
        {
            if (this.globalDataItemData.AccessRight == AccessRights.Write)
            {
                return;
            }

            // A null sender yields nothing because the helper returns on a null item.
            this.ActionRecursivelyOnReadAndNoneAccess(x => this.FireValueOn(), sender as IDataItem);
        }

        private void DataItem_ValueOff(object sender, EventArgs e)
        {
            if (this.globalDataItemData.AccessRight == AccessRights.Write)
            {
                return;
            }

            this.ActionRecursivelyOnReadAndNoneAccess(x => this.FireValueOff(), sender as IDataItem);
        }

        private void DataItem_ValueChangeOrError(object sender, ValueChangedEventArgs e)
        {
            if (this.globalDataItemData.AccessRight == AccessRights.Write)
            {
                return;
            }

            this.ActionRecursivelyOnReadAndNoneAccess(x => this.FireValueChangeOrError(e.Value), sender as IDataItem);
        }

        private void DataItem_SetpointValueChange(object sender, ValueChangedEventArgs e)
        {
            IDataItem targetExceptThis = sender as IDataItem;
            if (targetExceptThis == null)
            {
                return;
            }

            if (this.globalDataItemData.AccessRight == AccessRights.Write)
            {
                return;
            }

            // The setpoint is read-transformed before it is announced, unlike the value passed on
            // by `RaiseValueChange`.
            this.ActionRecursivelyOnReadAndNoneAccess(x => this.RaiseSetpointValueChange((VariantValue)e.Value), targetExceptThis);
        }

        private void RaiseSetpointValueChange(VariantValue value)
        {
            VariantValue transformedValue = this.ApplyReadOffsetAndGainTransformation(value);
            this.FireSetpointValueChange(transformedValue);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Gets or sets whether the item has been connected to its data items.
        /// </summary>
        protected virtual bool IsInitialized
        {
            // The getter is private, so subclasses and the interface can only set the flag.
            private get
            {
                return this.isInitialized;
            }

            set
            {
                this.isInitialized = value;
            }
        }

        /// <summary>
        /// Gets whether all data items with an item id are on controllers that support array tags.
        /// </summary>
        protected virtual bool IsArrayTagValid
        {
            // E.g. an item with an item ID on a container without array-tag support makes this
            // false; items without an item ID pass on any container, and no items at all gives
            // true.
            get
            {
                foreach (var item in this.DataItems)
                {
                    if (item.DataSourceContainer.IsArrayTagSupported)
                    {
                        continue; // Array tag supported.
                    }

                    if (string.IsNullOrEmpty(item.ItemID))
                    {
                        continue; // No array tag.
                    }

                    return false; // array tag configured but not supported.
                }

                return true;
            }
        }

        /// <summary>
        /// Gets whether the item has no connected data items.
        /// </summary>
        protected virtual bool IsInternalVariable
        {
            get
            {
                // Whether a tag is internal depends only on how many items are connected at the
                // moment, so it changes as items are connected or removed.
                if (this.DataItems.Count == 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets this.internalValue.
        /// </summary>
        protected virtual VariantValue InternalValue
        {
            get
            {
                if (this.internalValue == null)
                {
                    // A value filled in lazily is marked `ResendRequired` so it is not taken for a
                    // value that came from a device.
                    this.internalValue = this.GetDefaultValue();
                    this.internalValue.Quality = DataQuality.ResendRequired;
                }

                if (this.IsInternalVariable)
                {
                    // Internal variables are always reported Good; this overwrites the stored
                    // object's own quality, including the `ResendRequired` just set.
                    if (this.internalValue.Quality != DataQuality.Good)
                    {
                        this.internalValue.Quality = DataQuality.Good;
                    }
                }

                return this.internalValue;
            }
        }

        /// <summary>
        /// Gets this.internalTriggerValue.
        /// </summary>
        protected virtual VariantValue TriggerValue
        {
            get
            {
                if (this.internalTriggerValue == null)
                {
                    // Uses the global-type default, unlike `UpdateValue` and `ExchangeValue`,
                    // which type the trigger value to `DataType`.
                    this.internalTriggerValue = this.GetDefaultValue();
                }

                return this.internalTriggerValue;
            }
        }

        private bool IsQualityChanged
        {
            get
            {
                return this.isQualityChanged;
            }

            set
            {
                this.isQualityChanged = value;
            }
        }

        #endregion

        #region NonVolatileService

        private INonVolatileService NonVolatileService
        {
            get
            {
                // Cached only once a service is found; while none is registered the container is
                // asked again on each access.
                if (this.nonVolatileService == null)
                {
                    this.nonVolatileService = ServiceContainerCF.GetServiceSafe<INonVolatileService>();
                }

                return this.nonVolatileService;
            }
        }
        #endregion

        #region AuditTrail

        #region Accessors

        private IAuditTrailService AuditTrailService
        {
            get
            {
                if (this.auditTrailService == null)
                {
                    // Same lazy lookup as `NonVolatileService`: cached only once found, otherwise
                    // retried on each access.
                    this.auditTrailService = ServiceContainerCF.GetServiceSafe<IAuditTrailService>();
                }

                return this.auditTrailService;
            }
        }

        #endregion

        #endregion

        #region GlobalDataItem Data

        /// <summary>
        /// Gets or sets this.globalDataItemData.
        /// </summary>
        private IGlobalDataItemData GlobalDataItemData
        {
            get
            {
                return this.globalDataItemData;
            }

            set
            {
                this.globalDataItemData = value;
            }
        }

        #endregion

        #region Transformations

        #region ApplyOffsetAndGainTransformation

        private bool IsCountSettingsSet
        {
            get
            {
                // Offset and gain apply only to connected tags whose configuration is not the
                // identity (Offset 0 and Gain 1) and whose `DataType` is one of the numeric types
                // listed below.
                if (this.IsInternalVariable)
                {
                    return false;
                }

                if (this.globalDataItemData.Offset == 0 && this.globalDataItemData.Gain == 1)
                {
                    return false;
                }

                BeDataSource.BEDATATYPE type = this.globalDataItemData.DataType;

                if (type == BeDataSource.BEDATATYPE.VT_I2)
                {
                    return true;
                }

                if (type == BeDataSource.BEDATATYPE.VT_EMPTY)
                {
                    return true;
                }

                if (type == BeDataSource.BEDATATYPE.VT_I4)
                {
                    return true;
                }

                if (type == BeDataSource.BEDATATYPE.VT_R4)
                {
                    return true;
                }

                if (type == BeDataSource.BEDATATYPE.VT_R8)
                {
                    return true;
                }

                if (type == BeDataSource.BEDATATYPE.BE_VT_UI2)
                {
                    return true;
                }

                return type == BeDataSource.BEDATATYPE.BE_VT_UI4;
            }
        }

        private VariantValue ApplyReadOffsetAndGainTransformation(VariantValue variantValue)
        {
            if (this.IsCountSettingsSet == false)
            {
                // Without offset and gain, an internal variable passes through unchanged, while a
                // connected tag still has its read expression applied and the result typed.
                return this.IsInternalVariable ? variantValue : this.GetTypedValue(this.ExecuteExpression(variantValue, this.globalDataItemData.ReadExpression));
            }

            // Gain is applied before offset, then the read expression, then typing, e.g. 10 with
            // Gain 2 and Offset 10 reads as 30.
            return this.GetTypedValue(this.ExecuteExpression((variantValue * this.globalDataItemData.Gain) + this.globalDataItemData.Offset, this.globalDataItemData.ReadExpression));
        }

        private VariantValue ApplyWriteOffsetAndGainTransformation(VariantValue variantValue)
        {
            if (this.IsCountSettingsSet == false)
            {
                return this.IsInternalVariable ? variantValue : this.ExecuteExpression(variantValue, this.globalDataItemData.WriteExpression);
            }

            // The inverse order of the read path: write expression first, then subtract the offset
            // and divide by the gain; the result is not typed here.
            return (this.ExecuteExpression(variantValue, this.globalDataItemData.WriteExpression) - this.globalDataItemData.Offset) / this.globalDataItemData.Gain;
        }
        #endregion

        #region ExecuteExpression

        private VariantValue ExecuteExpression(VariantValue variantValue, string expression)
        {
            // Without a global expression host or an expression, the value passes through
            // unchanged.
            if (GlobalsBase.Instance != null)
            {
                if (!string.IsNullOrEmpty(expression))
                {
                    return GlobalsBase.Instance.ApplyExpression(expression, variantValue);
                }
            }

            return variantValue;
        }
        #endregion

        private bool IsValueTypeConvertible(VariantValue variantValue, BeDataSource.BEDATATYPE dataType)
        {
            if (variantValue == null)
            {
                return false;
            }

            // Returns true only when the CLR type already matches, e.g. `VT_I4` needs an int, so a
            // short 5 is converted; `VT_EMPTY` and `BE_VT_BCD16` expect a short, and unlisted
            // types always return false.
            if (dataType == BeDataSource.BEDATATYPE.VT_I2
                || dataType == BeDataSource.BEDATATYPE.VT_EMPTY
                || dataType == BeDataSource.BEDATATYPE.BE_VT_BCD16)
            {
                return variantValue.Value is short;
            }

            if (dataType == BeDataSource.BEDATATYPE.VT_I4)
            {
                return variantValue.Value is int;
            }

            if (dataType == BeDataSource.BEDATATYPE.VT_R4)
            {
                return variantValue.Value is float;
            }

            if (dataType == BeDataSource.BEDATATYPE.VT_R8)
            {
                return variantValue.Value is double;
            }

            if (dataType == BeDataSource.BEDATATYPE.VT_DATE)
            {
                return variantValue.Value is DateTime;
            }

            if (dataType == BeDataSource.BEDATATYPE.VT_BSTR)
            {
                return variantValue.Value is string;
            }

            if (dataType == BeDataSource.BEDATATYPE.VT_BOOL)
            {
                return variantValue.Value is bool;
            }

            if (dataType == BeDataSource.BEDATATYPE.BE_VT_UI2)
            {
                return variantValue.Value is ushort;
            }

            if (dataType == BeDataSource.BEDATATYPE.BE_VT_UI4)
            {
                return variantValue.Value is uint;
            }

            return false;
        }

        /// <summary>
        /// Gets default value.
        /// </summary>
        /// <returns></returns>
        private VariantValue GetDefaultValue()
        {
            // Without configuration the default falls to `VT_EMPTY`, which typing treats as short.
            if (this.globalDataItemData == null)
            {
                return this.GetDefaultValue(BeDataSource.BEDATATYPE.VT_EMPTY);
            }

            return this.GetDefaultValue(this.globalDataItemData.GlobalDataTypeOrDataTypeIfDefault);
        }

        /// <summary>
        /// Gets the stored non volatile value of an internal variable.
        /// </summary>
        /// <returns>The stored value, or null if there is none.</returns>
        private VariantValue GetNonVolatileValue()
        {
            if (this.globalDataItemData == null)
            {
                return null;
            }

            // A stored value is loaded only for an unconnected tag marked non-volatile, and only
            // when the service is available.
            if (this.IsInternalVariable == false)
            {
                return null;
            }

            if (this.globalDataItemData.IsInternalNonVolatile == false)
            {
                return null;
            }

            if (this.NonVolatileService == null)
            {
                return null;
            }

            return this.NonVolatileService.LoadDataItemValue(this.globalDataItemData.Name, BEDATATYPEConverter.ConvertFromBEDATATYPE(this.globalDataItemData.GlobalDataTypeOrDataTypeIfDefault));
        }

        #endregion
    }
}
