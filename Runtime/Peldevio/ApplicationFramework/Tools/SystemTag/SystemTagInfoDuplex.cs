/*
 * A system tag description that also acts as an IValue and mirrors the live value of the system
 * data items bound to it. Outside design mode the constructor subscribes to the OPC client
 * service's ControllersInitialized event. When that event fires, the handler asks
 * ISystemTagServiceCF for this tag's data items, hooks each item's ValueChange and then
 * unsubscribes itself. Every item change stores the new value and raises ValueChange when it is a
 * different object reference from the stored one.
 */
using System;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
    public class SystemTagInfoDuplex : SystemTagInfo, ISystemTagInfoDuplex
    {
        public SystemTagInfoDuplex(string displayName, string name, string description, string category, BEDATATYPE defaultDataType, short size, AccessRights accessRight, VariantValue initialValue)
            : base(displayName, name, description, category, defaultDataType, size, accessRight, initialValue)
        {
            // In design mode nothing is subscribed, so no item value ever reaches this tag.
            if (PeldevioDesignerProperties.IsInDesignMode)
                return;

            _opcClientService = ServiceContainerCF.GetServiceSafe<IOpcClientServiceCF>();

            // When the lookup yields no OPC client service, the tag never connects to any data
            // items.
            if (_opcClientService != null)
                _opcClientService.ControllersInitialized += OnControllerInitialized;
        }

        public SystemTagInfoDuplex(string displayName, string name, string description, string category, BEDATATYPE defaultDataType, short size, AccessRights accessRight, VariantValue initialValue, bool alwaysActive)
            : this(displayName, name, description, category, defaultDataType, size, accessRight, initialValue)
        {
            // Runs after the full base chain and overwrites the false that the base parameterless
            // constructor set.
            this.AlwaysActive = alwaysActive;
        }

        #region IValue

        private object SystemTagInfoDuplexValue
        {
            get { return _systemTagInfoDuplexValue; }
            set
            {
                // Object == compares references, so equal boxed values arriving in separate events
                // still count as a change and raise ValueChange.
                if (this.SystemTagInfoDuplexValue == value)
                    return;

                _systemTagInfoDuplexValue = value;
                OnValueChanged();
            }
        }

        private event EventHandler<ValueChangedEventArgs> SystemTagInfoDuplexValueChange
        {
            add { _systemTagInfoDuplexValueChange += value; }
            remove { _systemTagInfoDuplexValueChange -= value; }
        }

        private void UpdateValueState()
        {
            var systemTagService = ServiceContainerCF.GetServiceSafe<ISystemTagServiceCF>();
            if (systemTagService == null)
                return;

            // Returns early if the tag service is missing or has no items under this tag's Name;
            // otherwise each item forwards its changes here. These subscriptions are never
            // removed.
            var systemSataItems = systemTagService.GetSystemDataItems(this);
            if (systemSataItems == null)
                return;

            foreach (var systemSataItem in systemSataItems)
                ((IValue)systemSataItem).ValueChange += SystemSataItemOnValueChanged;
        }

        private void OnValueChanged()
        {
            if (_systemTagInfoDuplexValueChange != null)
                _systemTagInfoDuplexValueChange(this, new ValueChangedEventArgs(this.SystemTagInfoDuplexValue));
        }
        #endregion

        #region EventHandler

        private void OnControllerInitialized(object sender, EventArgs eventArgs)
        {
            UpdateValueState();
            // Unsubscribing after the first run means a later ControllersInitialized does not add
            // second handlers to the same items.
            _opcClientService.ControllersInitialized -= OnControllerInitialized;
        }

        private void SystemSataItemOnValueChanged(object sender, ValueChangedEventArgs valueChangedEventArgs)
        {
            this.SystemTagInfoDuplexValue = valueChangedEventArgs.Value;
        }
        #endregion

        #region IValue implementation

        /// <summary>
        /// Subscribers go through the private event to the backing delegate field that
        /// OnValueChanged invokes.
        /// </summary>
        public event EventHandler<ValueChangedEventArgs> ValueChange
        {
            add { SystemTagInfoDuplexValueChange += value; }
            remove { SystemTagInfoDuplexValueChange -= value; }
        }

        object IValue.Value
        {
            get { return this.SystemTagInfoDuplexValue; }
            // A value set through IValue passes the same change check and raises ValueChange, but
            // it is not written back to the data items.
            set { this.SystemTagInfoDuplexValue = value; }
        }
        #endregion

        #region Fields

        private IOpcClientServiceCF _opcClientService;
        private object _systemTagInfoDuplexValue;
        private EventHandler<ValueChangedEventArgs> _systemTagInfoDuplexValueChange;
        #endregion
    }
}
