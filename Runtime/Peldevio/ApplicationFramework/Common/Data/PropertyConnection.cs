/*
 * Keeps one public property of a bindable component and the Value of a data item proxy in sync in
 * both directions. SetupConnection finds the property by reflection, subscribes to PropertyChanged
 * on both sides and copies the source value into the owner. TearDownConnection unsubscribes both
 * handlers. Each direction sets a flag while it writes and returns early if the other direction's
 * flag is set, so a write that raises PropertyChanged on the receiving side is not echoed back.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common.Data
{
    public class PropertyConnection : IPropertyConnection
    {
        private const string ValuePropertyName = "Value";

        private readonly string m_PropertyName;
        private readonly IDataItemProxy m_DataSource;

        private static readonly ILog s_Logger = LogManager.GetLogger(typeof(PropertyConnection));

        private IBindableComponent m_Owner;
        private PropertyInfo m_PropertyInfo;

        /// <summary>
        /// m_IsDataSourceUpdate is true while the source value is being written to the owner, and
        /// m_IsDataUpdate is true while the owner value is being written to the source.
        /// </summary>
        private bool m_IsDataSourceUpdate;
        private bool m_IsDataUpdate;

        public PropertyConnection(string propertyName, IDataItemProxy dataSource)
        {
            m_PropertyName = propertyName;
            m_DataSource = dataSource;
        }

        void IPropertyConnection.SetupConnection(IBindableComponent owner)
        {
            // The owner and the data source must both implement INotifyPropertyChanged, because
            // both are cast to it without a check.
            m_Owner = owner;

            // This is null when the owner has no public property of this name; the first update
            // then throws, and the error is logged and rethrown.
            m_PropertyInfo = owner.GetType().GetProperty(m_PropertyName);

            // Hookup event handlers.
            ((INotifyPropertyChanged)owner).PropertyChanged += OnOwnerPropertyChanged;

            ((INotifyPropertyChanged)m_DataSource).PropertyChanged += OnDataSourcePropertyChanged;

            // Copy the values to the owner.
            UpdateValuesToOwner();
        }

        void IPropertyConnection.TearDownConnection()
        {
            ((INotifyPropertyChanged)m_Owner).PropertyChanged -= OnOwnerPropertyChanged;

            ((INotifyPropertyChanged)m_DataSource).PropertyChanged -= OnDataSourcePropertyChanged;

            m_PropertyInfo = null;
        }

        string IPropertyConnection.Key
        {
            // For example, a source named Tank1.Level bound to property Text gives
            // Tank1.Level.Text, and the collection uses this key to reject duplicates.
            get { return String.Format("{0}.{1}", m_DataSource.FullName, m_PropertyName); }
        }

        private void OnDataSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty property name is a wildcard and means that basically all properties might have changed.
            // We should then update our values.
            if (String.IsNullOrEmpty(e.PropertyName) || e.PropertyName == ValuePropertyName)
                UpdateValuesToOwner();
        }

        private void OnOwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (String.IsNullOrEmpty(e.PropertyName) || e.PropertyName == m_PropertyName)
                UpdateValuesFromOwner();
        }

        private void UpdateValuesToOwner()
        {
            if (m_IsDataUpdate)
                return;

            m_IsDataSourceUpdate = true;

            try
            {
                // Convert.ChangeType with a null format provider uses the current culture, so an
                // int 5 written to a string property becomes "5", and a value that cannot be
                // converted throws.
                object convertedValue = Convert.ChangeType(m_DataSource.Value, m_PropertyInfo.PropertyType, null);

                m_PropertyInfo.SetValue(m_Owner, convertedValue, null);
            }
            catch (Exception ex)
            {
                s_Logger.Error(String.Format("Error when trying to set value on owner. Source item: {0}, Source property: {1}", m_DataSource.FullName, m_PropertyName), ex);
                throw;
            }

            m_IsDataSourceUpdate = false;
        }

        private void UpdateValuesFromOwner()
        {
            if (m_IsDataSourceUpdate)
                return;

            m_IsDataUpdate = true;

            try
            {
                object value = m_PropertyInfo.GetValue(m_Owner, null);
                m_DataSource.Value = value;
            }
            catch (Exception ex)
            {
                s_Logger.Error(String.Format("Error when trying to get value from owner. Source item: {0}, Source property: {1}", m_PropertyName, m_DataSource.FullName), ex);
                throw;
            }

            m_IsDataUpdate = false;
        }
    }
}
