using System;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    [EditorBrowsable(EditorBrowsableState.Always)]
    public class LogItem : ValueConnectionDesignerItemBase, ILogItem, IDataSourceValue
    {
        private bool isConnected;
        private IContainer components;

        /// <summary>
        /// Constructor for design-time creation element.
        /// </summary>
        public LogItem() : base(true)
        {            
            InitializeComponent();
            databaseFieldName = String.Empty;
            dataSourceValue = null;
            m_Value = null;
            m_BindableValuePropertyName = "DataSourceValue";
            isConnected = true;
        }
        #region Properties

        #region DataLogger
        private IDataLogger dataLogger;
        /// <summary>
        /// Gets or sets the <see cref="DataLogger"/>.
        /// </summary>
        [PeldevioBrowsable (false)]
        [PeldevioDesignerSerializationVisibility (PeldevioDesignerSerializationVisibility.Hidden)]
        public IDataLogger DataLogger
        {
            get { return this.dataLogger; }
            set { this.dataLogger = value; }
        }
        /// <summary>
        /// The DataLogger containing this item.
        /// </summary>
        protected override object Parent
        {
            get { return this.DataLogger; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        protected virtual String FullName
        {
            get { return string.Format("{0}.{1}", DataLogger.Name, Name); }
        }
        #endregion
       

        #region DatabaseFieldName
        public const string DatabaseFieldNamePropertyName = "DatabaseFieldName";

        private String databaseFieldName;
        /// <summary>
        /// Gets or sets the name of the corresponding field in the database.
        /// When <see cref="Peldevio.ApplicationFramework.Interfaces.ILogger"/> creates a database, 
        /// a field is added for each enabled field.
        /// This <see cref="LogItem" />'s value is stored in the database at the specified field.
        /// This property is only needed when using data logger (which is a legacy component that does not use database table design vision). It is not
        /// used for databases defined in database design vision for logging data.
        /// </summary>
        [PeldevioBrowsable (false)]        
        public String DatabaseFieldName
        {
            get { return this.databaseFieldName; }
            set
            {
                if (this.databaseFieldName == value)
                    return;
                this.databaseFieldName = value;
                FirePropertyChanged("DatabaseFieldName");
            }
        }

        #endregion


        #region DataConnection
        /// <summary>
        /// Sets and gets the DataConnection full path. Extends <see cref="DataItemBase.DataConnection"/>
        /// to handle data type changes during design-time.
        /// </summary>
        [DefaultValue("")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        [PeldevioDisplayName("Property_TagName")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.DataSourceSelectorEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public override String DataConnection
        {
            get { return base.DataConnection; }
            set
            {
                if (base.DataConnection == value)
                    return;

                if(PeldevioDesignerProperties.IsInDesignMode)
                {
                    this.SetDataConnectionForNoScale(value);
                    return;
                }                                                                              

                base.DataConnection = value;
            }
        }

        private void SetDataConnectionForNoScale(String newValue)
        {
            var globalRefSvc = ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>();

            var oldGlobalObj = globalRefSvc.GetObject<IGlobalDataItemBase>(DataConnection);
            var newGlobalObj = globalRefSvc.GetObject<IGlobalDataItemBase>(newValue);

            if(oldGlobalObj == null)
            {
                base.DataConnection = newValue;
                if(newGlobalObj != null)
                    FirePropertyChanged("Value"); //initial reference to value
                return;
            }

            if(newGlobalObj == null)
            {
                base.DataConnection = newValue;
                FirePropertyChanged("Value");
                return;
            }

            Type oldType = oldGlobalObj.GlobalDataTypeOrDataTypeIfDefault.ConvertFromBEDATATYPE();
            Type newType = newGlobalObj.GlobalDataTypeOrDataTypeIfDefault.ConvertFromBEDATATYPE();

            base.DataConnection = newValue;

            if(oldType != newType)
            {
                FirePropertyChanged("Value");
            }
        }

        #endregion


        #region Write
        /// <summary>
        /// Save the value to the memory structure.
        /// </summary>
        public void Save()
        {
            Value = this.DataSourceValue;
            if (Value == null)
                throw new InvalidOperationException(string.Format("Save():  no value for '{0}'.", FullName));
        }
        #endregion
        #endregion

        private Boolean SetValueDuringConnection(Object value)
        {
            if (value == null)
                return false;

            if (DataSourceValue is VariantValue)
            {
                if (value is VariantValue)
                {
                    return !((VariantValue)DataSourceValue).EqualsWithQuality(value);
                }
            }

            if (DataSourceValue != null && DataSourceValue.Equals(value) == true)
                return false;

            // we cannot set System.DBNull as a value for a logger
            if (value.GetType() == typeof(DBNull))
                return false;
            else if (value.GetType() == typeof(string))
                return false;
            return true;
        }

        #region DataSourceValue
        private Object dataSourceValue;
        /// <summary>
        /// The current connected value for reading. The DataSourceValue contain always the last data received from the DataSource.
        /// Value is used for writing and reading from a database.
        /// </summary>
        [PeldevioDisplayName("Property_DataSourceValue")]
        [PeldevioBindable(PeldevioBindingDirection.Mixed)]
        public Object DataSourceValue
        {
            get { return dataSourceValue; }
            set 
            {
                if (SetValueDuringConnection(value) == false)
                    return;

                dataSourceValue = value;
                this.FireDataSourceValueChange();
                FirePropertyChanged(BindableValuePropertyName);
            }
        }
        #endregion

        #region Value
        /// <summary>
        /// The current 'clean' value of the element. This is what was read from the datasource. The <see cref="DataSourceValue"/>
        /// may be untouched or modified by scaling, clamping, etc. 
        /// The value of this property will include additional quality and timestamp information.
        /// Value is used for writing and reading from a database.
        /// </summary>
        /// <remarks>
        /// This is of type Object to be consistent with other data elements in PELDEVIO.
        /// It will either be a value type (primitive) or VariantValue type.
        /// </remarks>
        public override Object Value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value)
                    return;

                m_Value = value;
                FireValueChanged();
            }
        }        
        #endregion


        #region Design Time Data Type

        private Type DesignModeDataType
        {
            get
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                    throw new NotImplementedException();

                var globalObj = this.GlobalObjDuringDesignMode;
                if (globalObj == null) 
                    return (null);

                return globalObj.GlobalDataTypeOrDataTypeIfDefault.ConvertFromBEDATATYPE();
            }
        }

        private IGlobalDataItemBase GlobalObjDuringDesignMode
        {
            get
            {
                if (!PeldevioDesignerProperties.IsInDesignMode)
                    return (null);

                return ServiceContainerCF.GetServiceSafe<IGlobalReferenceService>().GetObject<IGlobalDataItemBase>(DataConnection);
            }
        }

        #endregion



        protected override void TagPropertyChanged(IGlobalDataItem globalDataItem, String propertyName)
        {
            //skip if connection is for another tag
            if (this.DataConnection != globalDataItem.FullName)
                return;

            if(PeldevioDesignerProperties.IsInDesignMode == true)
            {
                if(propertyName == ReservedPropertyName.UiName || propertyName == ReservedPropertyName.DataType)
                {//...need to update the design parent's schema version
                    this.DataLogger.SchemaVersion++;  //(asking the root doc's IDataLogger object to do this, since it is that one's responsibility)
                }
            }
        }


        /// <summary>
        /// Connects data source.
        /// </summary>
        protected virtual void ConnectDataSource()
        {
            if (isConnected == true)
                return;

            foreach (var item in DataBindings)
            {                
                DynamicBinding binding = item as DynamicBinding;
                if (binding == null)
                    continue;

                IDataItemProxy itemProxy = binding.DataSource as IDataItemProxy;
                if (itemProxy == null)
                    continue;

                itemProxy.Connect(true);
            }
            isConnected = true;
        }

        /// <summary>
        /// Disconnects data source.
        /// </summary>
        protected virtual void DisconnectDataSource()
        {
            if (isConnected == false)
                return;

            foreach (var item in DataBindings)
            {
                DynamicBinding binding = item as DynamicBinding;
                if (binding == null)
                    continue;

                IDataItemProxy itemProxy = binding.DataSource as IDataItemProxy;
                if (itemProxy == null)
                    continue;

                itemProxy.Disconnect();
            }
            isConnected = false;
        }

        #region DataSourceValueChanged
        [PeldevioBrowsable (false)]
        protected virtual event EventHandler<ValueChangedEventArgs> DataSourceValueChanged;

        void FireDataSourceValueChange()
        {
            if (DataSourceValueChanged == null)
                return;

            DataSourceValueChanged(this, new ValueChangedEventArgs(this.DataSourceValue));
        }
        #endregion

        #region ILogItem Members

        String ILogItem.FullName
        {
            [DebuggerStepThrough]
            get { return FullName; }
        }

        String ILogItem.Name
        {
            [DebuggerStepThrough]
            get { return Name; }
            [DebuggerStepThrough]
            set { Name = value; }
        }

        String ILogItem.ExpressionName
        {
            [DebuggerStepThrough]
            get { return this.ValueExpressionName; }
            [DebuggerStepThrough]
            set { this.ValueExpressionName = value; }
        }
       
        event EventHandler<ValueChangedEventArgs> ILogItem.DataSourceValueChanged 
        {
            [DebuggerStepThrough]
            add { this.DataSourceValueChanged += value; }
            [DebuggerStepThrough]
            remove { this.DataSourceValueChanged -= value; }
        }

        void ILogItem.ConnectDataSource()
        {
            this.ConnectDataSource();
        }

        void ILogItem.DisconnectDataSource()
        {
            this.DisconnectDataSource();
        }

        Type ILogItem.DesignModeDataType
        {
            get { return this.DesignModeDataType; }
        }

        #endregion

        #region IDataSourceValue Members
        System.Type IDataSourceValue.DataType
        {
            get 
            {
                if (dataSourceValue is VariantValue)
                    return ((VariantValue)dataSourceValue).Value.GetType();

                return dataSourceValue.GetType();
            }
        }

        AccessRights IDataSourceValue.AccessRights
        {
            get { return AccessRights.Readable; }
        }

        DataQuality IDataSourceValue.Quality
        {
            get 
            {
                if (m_Value is VariantValue)
                    return (((VariantValue)m_Value).Quality);

                return DataQuality.NotSet;
            }
        }

        Object IDataSourceValue.Value
        {
            get 
            {
                if (m_Value is VariantValue)
                    return ((VariantValue)m_Value).Value;

                return m_Value;
            }
            set
            {
                throw new NotSupportedException(Peldevio.ApplicationFramework.Resources.Texts.TextsCF.NotSupported);
            }
        }

        event EventHandler<ValueChangedEventArgs> IDataSourceValue.ValueChanged
        {
            add { this.ValueChange += value; }
            remove { this.ValueChange -= value; }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
