/*
 * DataItemProxy looks up a data item by FullName through the global reference service, keeps a
 * local copy of its values and raises PropertyChanged when that copy changes. Connect resolves the
 * source once and can add a client to a count. The first counted client hooks the source's
 * ValueChange event, plus SetpointValueChange when the source is an IBasicTag, and dropping back
 * to zero clients unhooks them. The event handlers only set a dirty flag, and cache setpoint
 * values, under mainLock. RefreshValue later pulls the values and stores them, unless the proxy is
 * inactive or unchanged and the refresh is not forced.
 */
using System;
using System.Linq;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.DataSource;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Common.Data
{
    [PeldevioTypeConverter("Peldevio.ApplicationFramework.Tools.OpcClient.Converters.DataItemProxyTypeConverter, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public class DataItemProxy : IDataItemProxy, INotifyPropertyChanged, IDataItemProxySignature, IDataItemProxyActivity
    {
        /// <summary>
        /// Guards lastDisconnectedClientValue and isValueChanged, which the source's event handlers
        /// write and GetCachedValues reads.
        /// </summary>
        private readonly object mainLock = new object();
        /// <summary>
        /// Held only while SetValuesAndQualityInternally clears the dirty flag and replaces the
        /// values array.
        /// </summary>
        private readonly object disconnectedLock = new object();
        private string fullName;
        private VariantValue[] values;
        /// <summary>
        /// Holds the latest setpoint value from an IBasicTag source; while it is non-null,
        /// RefreshValue uses it instead of the source's own Values. Any ValueChange event clears
        /// it, and so do hooking and unhooking.
        /// </summary>
        private VariantValue[] lastDisconnectedClientValue;
        private PropertyChangedEventHandler propertyChanged;
        private IDataItemProxySource dataItem;
        /// <summary>
        /// Reference count of clients; SetConnectedClients never stores a value below zero.
        /// </summary>
        private int connectedClients;
        /// <summary>
        /// True only while SetValuesAndQualityInternally assigns the values array; the Value and
        /// Values setters return early during that window.
        /// </summary>
        private bool isComingFromClient;
        /// <summary>
        /// Dirty flag set by both event handlers and cleared when new values are stored.
        /// </summary>
        private bool isValueChanged;
        private bool isActive = true;

        private static readonly log4net.ILog mLog = log4net.LogManager.GetLogger(typeof(DataItemProxy));

        public bool IsConnected
        {
            // Means only that the source was resolved, not that any client is counted.
            get { return this.dataItem != null; }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual string FullName
        {
            get { return this.fullName; }
            set
            {
                // Disconnect only decrements the client count, which unhooks events when it
                // reaches zero; the resolved dataItem reference is kept.
                if (IsConnected)
                    Disconnect();

                this.fullName = value;
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual object Value
        {
            // Yields null both when no values are stored and when the array is empty.
            get { return this.values == null ? null : this.values.FirstOrDefault(); }
            set
            {
                if (this.isComingFromClient)
                    return;

                if (!IsConnected)
                    return;

                // The write goes straight to the source; the local copy changes only after the
                // source raises an event and a refresh runs.
                SetValue(value);
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual VariantValue[] Values
        {
            // Returns an empty array rather than null before any values are stored.
            get { return this.values ?? new VariantValue[0]; }
            set
            {
                if (this.isComingFromClient)
                    return;

                if (!IsConnected)
                    return;

                SetValues(value);
            }
        }

        public virtual bool IsRealTimeProxy
        {
            get { return false; }
        }

        public int ConnectedClients
        {
            get { return this.connectedClients; }
            // Routed through SetConnectedClients so that the move to or from zero hooks or unhooks
            // the source events.
            private set { SetConnectedClients(value); }
        }

        protected BEDATATYPE DataType
        {
            // Falls back to BEUNKNOWN while no source is resolved.
            get { return this.dataItem != null ? this.dataItem.GlobalDataTypeOrDataTypeIfDefault : BEDATATYPE.BEUNKNOWN; }
        }

        protected IDataItemProxySource DataItem
        {
            get { return this.dataItem; }
        }

        private Type SignatureType
        {
            // Maps the data type to a CLR type, which RefreshValue uses to build default values.
            get { return BEDATATYPEConverter.ConvertFromBEDATATYPE(DataType); }
        }

        private IValue SignatureDataItem
        {
            get { return this.dataItem; }
        }

        #region Methods

        /// <summary>
        /// Connects to the underlying DataItem
        /// </summary>
        public void Connect(bool addConnectedClients)
        {
            // The source is resolved only once; later calls reuse the stored reference.
            if (this.dataItem == null)
            {
                IGlobalReferenceService globalReferenceService = ServiceContainerCF.GetService<IGlobalReferenceService>();

                this.dataItem = globalReferenceService.GetObject<IDataItemProxySource>(this.FullName);
                if (this.dataItem == null)
                {
                    // A failed lookup is logged only outside design mode.
                    if (!PeldevioDesignerProperties.IsInDesignMode)
                        mLog.ErrorFormat("Can not resolve DataItemProxy with key '{0}'!", this.FullName);
                }
            }

            if (this.dataItem == null)
                return;

            // Passing false refreshes without counting a client, so no events get hooked if the
            // count is still zero.
            if (addConnectedClients)
                this.ConnectedClients++;

            // A forced refresh reads the source's current values at once, whether or not the proxy
            // is active or dirty.
            RefreshValue(true);
        }

        public override string ToString()
        {
            return this.FullName;
        }

        /// <summary>
        /// Updates the proxy's  value with its sources current value. If force is true the value will be updated even if
        /// <see cref="IDataItemProxyActivity.IsActive"/> is false or the value has not changed.
        /// </summary>
        public virtual void RefreshValue(bool force = false)
        {
            // dataItem is dereferenced without a check, so callers must have a resolved source;
            // Connect calls this only after resolving one.
            if (force || (this.isActive && this.isValueChanged))
            {
                short size = this.dataItem.ArraySize;
                // Takes the cached setpoint first, then the source's Values, then the proxy's own
                // values.
                VariantValue[] newValues = GetCachedValues();
                // With nothing to read, an array of ArraySize defaults is built. For example, a
                // value type such as Int32 with ArraySize 3 gives three VariantValue(0), while a
                // reference type gives three nulls.
                if (newValues == null)
                {
                    Type type = SignatureType;
                    if (type.IsValueType)
                        newValues = GenerateArray(size, () => new VariantValue(Activator.CreateInstance(type)));
                    else
                        newValues = GenerateArray(size, () => null);
                }

                SetValuesAndQualityInternally(newValues);
            }
        }

        protected virtual void FirePropertyChanged(string property)
        {
            // Exceptions thrown by subscribers are swallowed so that an update is never aborted by
            // a handler.
            try
            {
                if (this.propertyChanged == null)
                    return;

                this.propertyChanged(this, new PropertyChangedEventArgs(property));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Unhooks events from the underlying DataItem
        /// </summary>
        protected virtual void UnhookEvents()
        {
            SignatureDataItem.ValueChange -= OnSourceValueChange;

            IBasicTag tag = SignatureDataItem as IBasicTag;
            if (tag != null)
            {
                // Unhooking the setpoint event also discards any cached setpoint value.
                tag.SetpointValueChange -= PreferredDataItemValueChanged;

                this.lastDisconnectedClientValue = null;
            }
        }

        /// <summary>
        /// Hooks up events to the underlying DataItem
        /// </summary>
        protected virtual void HookupEvents()
        {
            HookupEvents(true);
        }

        /// <summary>
        /// Hooks up events to the underlying DataItem
        /// </summary>
        protected void HookupEvents(bool hookupSetpointValueChange)
        {
            SignatureDataItem.ValueChange += OnSourceValueChange;

            // Passing false listens to ValueChange only, so no setpoint values get cached.
            if (!hookupSetpointValueChange)
                return;
            IBasicTag tag = SignatureDataItem as IBasicTag;
            if (tag != null)
            {
                this.lastDisconnectedClientValue = null;

                tag.SetpointValueChange += PreferredDataItemValueChanged;
            }
        }

        protected virtual void OnSourceValueChange(object sender, ValueChangedEventArgs e)
        {
            lock (this.mainLock)
            {
                // A fresh source value replaces any cached setpoint, so the next refresh reads the
                // source.
                this.lastDisconnectedClientValue = null;
                this.isValueChanged = true;
            }
        }

        protected void SetValuesAndQualityInternally(params VariantValue[] newValues)
        {
            bool somethingChanged = false;

            int i;
            VariantValue newValue;
            VariantValue currentValue = null;

            // The source's quality flag is read before the comparison, because quality alone can
            // force an update.
            bool isQualityChanged = this.dataItem != null ? this.dataItem.IsQualityChanged : false;

            if (this.values == null && newValues == null)
                return;

            // Null arrays or a change in length always count as a change.
            if (this.values == null || newValues == null || this.values.Length != newValues.Length)
                somethingChanged = true;
            else
                for (i = 0; i < newValues.Length; i++)
                {
                    newValue = newValues[i];
                    currentValue = this.values[i];

                    // Null entries in newValues are never counted as a change, and the comparison
                    // includes quality. For example, current [A,B] and new [A,null] compare as
                    // unchanged.
                    if (newValue != null && !newValue.EqualsWithQuality(currentValue))
                    {
                        somethingChanged = true;
                        break;
                    }
                }

            if (!somethingChanged)
            {
                // Identical values are still stored and announced if the source reports a quality
                // change or the dirty flag is set.
                if (!isQualityChanged && !this.isValueChanged)
                {
                    return;
                }
            }

            lock (this.disconnectedLock)
            {
                // Clearing the flag here means an unforced RefreshValue does nothing until the
                // next source event.
                this.isValueChanged = false;

                this.isComingFromClient = true;
                try
                {
                    this.values = newValues;
                }
                finally
                {
                    this.isComingFromClient = false;
                }
            }

            if (this.dataItem == null)
                return;

            // Scalar and single-element sources notify "Value", and larger arrays notify "Values".
            // For example, ArraySize 1 gives "Value" and ArraySize 5 gives "Values".
            FirePropertyChanged(this.dataItem.ArraySize <= 1 ? "Value" : "Values");
        }

        private static VariantValue[] GenerateArray(int size, Func<VariantValue> valueGenerator)
        {
            // A size of zero yields an empty array.
            VariantValue[] arrValues = new VariantValue[size];
            for (int i = 0; i < arrValues.Length; i++)
            {
                arrValues[i] = valueGenerator();
            }
            return arrValues;
        }

        private void SetValue(object value)
        {
            ((IValue)this.dataItem).Value = value;
        }

        private void SetValues(VariantValue[] values)
        {
            this.dataItem.Values = values;
        }

        private VariantValue[] GetCachedValues()
        {
            // Only the read of the cached setpoint is locked; the fallbacks run outside the lock.
            lock (this.mainLock)
            {
                if (this.lastDisconnectedClientValue != null)
                    return this.lastDisconnectedClientValue;
            }
            if (this.dataItem != null)
                return this.dataItem.Values;

            return this.values;
        }

        private void SetConnectedClients(int numberOfClients)
        {
            int currentClients = this.connectedClients;
            // Events are hooked on the move from 0 to a positive count and unhooked on the move
            // from a positive count to 0 or below. For example, 1 to 0 unhooks, while 0 to -1 does
            // nothing and stores 0.
            if (currentClients == 0 && numberOfClients > 0)
                HookupEvents();
            else if (this.connectedClients > 0 && numberOfClients <= 0)
                UnhookEvents();

            this.connectedClients = numberOfClients < 0 ? 0 : numberOfClients;
        }

        private void Disconnect()
        {
            // Decrements only when a source is resolved.
            if (this.dataItem != null)
                this.ConnectedClients--;
        }

        private void PreferredDataItemValueChanged(object sender, ValueChangedEventArgs e)
        {
            lock (this.mainLock)
            {
                // Scalar setpoints are wrapped in a one-element array; values of any other shape
                // give null, which falls back to the source's Values.
                this.lastDisconnectedClientValue = GetLastValueFromEventArgs(e);

                this.isValueChanged = true;
            }
        }

        private VariantValue[] GetLastValueFromEventArgs(ValueChangedEventArgs e)
        {
            VariantValue variantValue = e.Value as VariantValue;

            if (variantValue != null)
            {
                VariantValue[] arrValues = new VariantValue[1];
                arrValues[0] = variantValue;
                return arrValues;
            }

            // Returns null when the value is neither a VariantValue nor an array of them.
            return e.Value as VariantValue[];
        }

        #endregion

        #region IDataItemProxySignature Members

        /// <summary>
        /// Explicit event implementation that stores handlers in the private delegate invoked by
        /// FirePropertyChanged.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            // Proxy the Add/Remove call
            add { this.propertyChanged += value; }
            remove { this.propertyChanged -= value; }
        }

        /// <summary>
        /// The explicit interface members below forward to the class's own members.
        /// </summary>
        string IDataItemProxy.FullName
        {
            get { return FullName; }
            set { FullName = value; }
        }

        object IDataItemProxy.Value
        {
            get { return Value; }
            set { Value = value; }
        }

        VariantValue[] IDataItemProxy.Values
        {
            get { return Values; }
            set { Values = value; }
        }

        BEDATATYPE IDataItemProxy.DataType
        {
            get { return DataType; }
        }

        Type IDataItemProxy.Type
        {
            get { return SignatureType; }
        }

        IDataItemProxySource IDataItemProxy.DataItem
        {
            get { return DataItem; }
        }

        void IDataItemProxy.Connect(bool addConnectedClients)
        {
            Connect(addConnectedClients);
        }

        void IDataItemProxy.Disconnect()
        {
            Disconnect();
        }

        #endregion

        #region IDataItemProxyActivity Members

        bool IDataItemProxyActivity.IsActive
        {
            get { return this.isActive; }
        }

        bool IDataItemProxyActivity.HasConnectedClients
        {
            get { return ConnectedClients > 0; }
        }

        void IDataItemProxyActivity.Activate()
        {
            this.isActive = true;
        }

        /// <summary>
        /// While inactive, events still set the dirty flag but unforced refreshes skip, so a later
        /// refresh after Activate picks up the pending change.
        /// </summary>
        void IDataItemProxyActivity.Deactivate()
        {
            this.isActive = false;
        }

        void IDataItemProxyActivity.ResetConnectedClients()
        {
            // Setting the count to zero unhooks the source events if any clients were counted.
            this.ConnectedClients = 0;
        }

        #endregion
    }
}
