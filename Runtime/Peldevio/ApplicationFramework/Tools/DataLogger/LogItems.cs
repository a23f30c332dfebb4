using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    /// <summary>
    /// Class defines the Collection of <see cref="LogItem"/>.
    /// </summary>
    public class LogItems : OwnedList<ILogItem>
    {
        #region Fields ======================================================================
        private bool initing;
        #endregion Fields ===================================================================

        #region Constructors =================================================================
        /// <summary>
        /// Initializes a new instance of the <see cref="LogItems"/> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        public LogItems(IComponent owner) : base(owner, typeof(LogItem)) { }
        #endregion Constructors ==============================================================
        #region Protected methods ============================================================
        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item"> The item.</param>
        protected override void InsertItem(int index, ILogItem item)
        {
            base.InsertItem(index, item);
            ConfigureLogItem(item);
            SubscribeToLogItem(item);
            HookLogItem(item);

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                OnSchemaDependingChangesMade(this, null);
            }
        }

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item"> The item.</param>
        /// <param name="name"> The name.</param>
        protected override void InsertItem(int index, ILogItem item, string name)
        {
            base.InsertItem(index, item, name);
            ConfigureLogItem(item);
            SubscribeToLogItem(item);
            HookLogItem(item);

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                OnSchemaDependingChangesMade(this, null);
            }
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="index">The index.</param>
        protected override void RemoveItem(int index)
        {
            UnsubscribeFromLogItem(index);
            UnhookLogItem(index);
            base.RemoveItem(index);

            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                OnSchemaDependingChangesMade(this, null);
            }
        }  

        /// <summary>
        /// Clears all items from the collection.
        /// </summary>
        protected override void ClearItems()
        {
            UnsubscribeFromLogItems();   
            UnhookLogItems();            
            base.ClearItems();
        }    
        #endregion Protected methods ========================================================

        /// <summary>
        /// Configures the log item. If the owner is a data logger, the log item
        /// will be associated with it and its database field name set to the item name.
        /// </summary>
        /// <param name="logItem"></param>
        private void ConfigureLogItem(ILogItem logItem)
        {
            var item = (LogItem)logItem;
            var logger = Owner as DataLogger;
            if (logger != null)
            {
                item.DataLogger = logger;
                item.DatabaseFieldName = logItem.Name;
            }
        }

        /// <summary>
        /// Subscribes to log item.
        /// </summary>
        private void SubscribeToLogItem(ILogItem logItem)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            logItem.DataSourceValueChanged += OnLogItemDataSourceValueChanged;
            logItem.ValueChange += OnLogItemValueChanged;
        }

        /// <summary>
        /// Unsubscribes the event handler from the log item.
        /// </summary>
        private void UnsubscribeFromLogItem(ILogItem logItem)
        {
            logItem.DataSourceValueChanged -= OnLogItemDataSourceValueChanged;
            logItem.ValueChange -= OnLogItemValueChanged;
        }

        /// <summary>
        /// Unsubscribes the event handler from log items.
        /// </summary>
        private void UnsubscribeFromLogItems()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            foreach (var logItem in Items)
            {
                UnsubscribeFromLogItem(logItem);
            }
        }

        /// <summary>
        /// Unsubscribes the event handler from log item with the specified index.
        /// </summary>        
        private void UnsubscribeFromLogItem(int index)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }
            UnsubscribeFromLogItem(this[index]);
        }

        /// <summary>
        /// Hooks up to logItem's property changes to check for 
        /// Database name when in design mode.
        /// </summary>
        private void HookLogItem(ILogItem logItem)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            logItem.PropertyChanged += OnLogItemPropertyChanged;
        }

        /// <summary>
        /// Unhooks from logItem's property changes.
        /// </summary>
        private void UnhookLogItem(ILogItem logItem)
        {
            logItem.PropertyChanged -= OnLogItemPropertyChanged;
        }

        /// <summary>
        /// Unhooks from property changes of the logItem with the specified index.
        /// </summary>
        private void UnhookLogItem(int index)
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            UnhookLogItem(this[index]);
        }

        /// <summary>
        /// Unhooks from logItems' property changes.
        /// </summary>
        private void UnhookLogItems()
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            foreach (var logItem in Items)
            {
                UnhookLogItem(logItem);
            }
        }

        /// <summary>
        /// Handles the DataSourceValueChanged event of the LogItem.
        /// </summary>
        private void OnLogItemDataSourceValueChanged(object sender, ValueChangedEventArgs e)
        {
            FireLogItemDataSourceValueChanged(sender, e);            
        }

        /// <summary>
        /// Handles the ValueChange event of the LogItem.
        /// </summary>
        private void OnLogItemValueChanged(object sender, ValueChangedEventArgs e)
        {
            FireLogItemValueChanged(sender, e);  
        }

        /// <summary>
        /// Handle LogItem's property changed event that is used for tracking of the 
        /// Database name.
        /// </summary>
        /// <param name="sender">LogItem sender</param>
        /// <param name="e">Event args.</param>
        private void OnLogItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != LogItem.DatabaseFieldNamePropertyName 
                && e.PropertyName != StringResolver.Resolve("", 61057)
                && e.PropertyName != INameConstants.Name)
            {
                return;
            }

            OnSchemaDependingChangesMade(sender, e);
        }

        /// <summary>
        /// Raises the LogItemDataSourceValueChanged event.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="eventArgs">Event args</param>
        void FireLogItemDataSourceValueChanged(object sender, ValueChangedEventArgs eventArgs)
        {
            if (LogItemDataSourceValueChanged == null)
            {
                return;
            }

            LogItemDataSourceValueChanged(sender, eventArgs);
        }

        /// <summary>
        /// Raises the LogItemValueChanged event.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="eventArgs">Event args</param>
        void FireLogItemValueChanged(object sender, ValueChangedEventArgs eventArgs)
        {
            if (LogItemValueChanged == null)
            {
                return;
            }

            LogItemValueChanged(sender, eventArgs);
        }

        /// <summary>
        /// Raises the SchemaDependingChangesMade event.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="eventArgs">Event args</param>
        void OnSchemaDependingChangesMade(object sender, EventArgs eventArgs)
        {         
            if (initing)
            {
                return;
            }

            if (SchemaDependingChangesMade == null)
            {
                return;
            }

            SchemaDependingChangesMade(sender, eventArgs);
        }

        #region Public methods ===============================================================
        /// <summary>
        /// Connects data sources of the contained log items.
        /// </summary>
        public void ConnectDataSource()
        {
            foreach (var item in Items)
            {
                item.ConnectDataSource();
            }
        }

        public void DisconnectDataSource()
        {
            foreach (var item in Items)
            {
                item.DisconnectDataSource();
            }
        }
        #endregion

        #region Public events ================================================================
        /// <summary>
        /// Event fired when the value of the specified data source changes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Conforming with existing API.")]
        public event EventHandler<ValueChangedEventArgs> LogItemDataSourceValueChanged;

        /// <summary>
        /// Event fired when the value changes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Conforming with existing API.")]
        public event EventHandler<ValueChangedEventArgs> LogItemValueChanged;

        /// <summary>
        /// Event fired any data logger item changes that depend on database schema.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Conforming with existing API.")]
        public event EventHandler SchemaDependingChangesMade;
        #endregion Public events  ============================================================
        #region OwnedList initialization =====================================================
        /// <summary>
        /// Overrides OwnedList BeginInit to set the flag used to prevent change notifications.
        /// </summary>
        protected override void BeginInit()
        {
            // the IsInitialized flag has to be stored here because the 
            // IsInitialized flag on the owner datalogger is set to false right 
            // until after all the child is deserialized
            initing = true;
        }

        /// <summary>
        /// Overrides OwnedList EndInit to clear the datalogger initing flag.
        /// </summary>
        protected override void EndInit()
        {
            initing = false;
        }
        #endregion
    }
}
