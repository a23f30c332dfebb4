/*
 * Base for a data item that pairs a name with controller settings (offset, gain, read and write
 * expressions, size, data type, index register number, audit flag) and leaves the live value,
 * toggling, increments and value events to subclasses. Each settable property stores into a
 * private field and calls FirePropertyChanged only when the new value differs. The explicit
 * IDataItemBase, IName and IValue members forward to the virtual members, so subclass overrides
 * and notifications also apply when the item is used through those interfaces.
 */
using System;
using System.ComponentModel;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;


namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public abstract class DataItemBase : DesignerItemBase, IDataItemBase
    {
        /// <summary>
        /// These constants feed the DefaultValue attributes below and match the field initializers,
        /// so a freshly built item holds values that the attributes declare as defaults.
        /// </summary>
        public const double DefaultOffset = 0;
        public const double DefaultGain = 1;
        public const short DefaultSize = 1;

        /// <summary>
        /// Supplied by the subclass; it forms the prefix of FullName.
        /// </summary>
        protected abstract string ControllerName { get; }

        private double m_Offset = 0;
        private double m_Gain = 1;
        private string m_ReadExpression = string.Empty;
        private string m_WriteExpression = string.Empty;
        private short m_Size = 1;
        private BEDATATYPE m_DataType = BEDATATYPE.DEFAULT;
        private short m_IndexRegisterNumber = 0;
        private bool m_LogToAuditTrail;
        private bool m_Offline;

        public DataItemBase()
        {
        }

        /// <summary>
        /// Sets fields directly rather than through the properties, so construction raises no
        /// property-changed notifications; the stringSize argument becomes Size.
        /// </summary>
        public DataItemBase(string name, BEDATATYPE dataType, short stringSize, double offset, double gain)
        {
            Name = name;
            m_Size = stringSize;
            m_Gain = gain;
            m_Offset = offset;
            m_DataType = dataType;
        }

        /// <summary>
        /// Chains to the five-argument constructor first, then sets the two extra fields, again
        /// without notifications.
        /// </summary>
        public DataItemBase(string name, BEDATATYPE dataType, short stringSize, double offset, double gain, short indexRegisterNumber, bool logToAuditTrail) : this(name, dataType, stringSize, offset, gain)
        {
            m_IndexRegisterNumber = indexRegisterNumber;
            m_LogToAuditTrail = logToAuditTrail;
        }

        public abstract event EventHandler ValueOn;
        public abstract event EventHandler ValueOff;
        public abstract event EventHandler<Core.Api.DataSource.ValueChangedEventArgs> ValueChangeOrError;
        protected abstract event EventHandler<Core.Api.DataSource.ValueChangedEventArgs> QualityChange;

        [PeldevioBrowsable(false)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public string FullName
        {
            // Joins the controller name and the item name with a dot, e.g. ControllerName "Line1"
            // and Name "Speed" give "Line1.Speed".
            get { return string.Format("{0}.{1}", ControllerName, Name); }
        }

        /// <summary>
        /// Offset is a plain stored flag: unlike the settings below it raises no property-changed
        /// notification and carries no serialization attributes.
        /// </summary>
        public virtual bool Offline
        {
            get { return m_Offline; }
            set { m_Offline = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [ForceProjectSerialization]
        [DefaultValue(DefaultOffset)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual double Offset
        {
            get { return m_Offset; }
            set
            {
                // Comparing before assigning keeps repeated assignments of the same value from
                // raising change notifications; the other setters follow the same pattern. For a
                // double, NaN never equals itself, so assigning NaN notifies every time.
                if (m_Offset != value)
                {
                    m_Offset = value;
                    FirePropertyChanged("Offset");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [ForceProjectSerialization]
        [DefaultValue(DefaultGain)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual double Gain
        {
            get { return m_Gain; }
            set
            {
                if (m_Gain != value)
                {
                    m_Gain = value;
                    FirePropertyChanged("Gain");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [ForceProjectSerialization]
        [DefaultValue("")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual string ReadExpression
        {
            get { return m_ReadExpression; }
            set
            {
                if (m_ReadExpression != value)
                {
                    m_ReadExpression = value;
                    FirePropertyChanged("ReadExpression");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [ForceProjectSerialization]
        [DefaultValue("")]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual string WriteExpression
        {
            get { return m_WriteExpression; }
            set
            {
                if (m_WriteExpression != value)
                {
                    m_WriteExpression = value;
                    FirePropertyChanged("WriteExpression");
                }
            }
        }

        [ForceProjectSerialization]
        [DefaultValue(DefaultSize)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual short Size
        {
            get { return m_Size; }
            set
            {
                if (m_Size != value)
                {
                    m_Size = value;
                    FirePropertyChanged("Size");
                }
            }
        }

        [ForceProjectSerialization]
        [DefaultValue(BEDATATYPE.DEFAULT)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual BEDATATYPE DataType
        {
            get { return m_DataType; }
            set
            {
                if (m_DataType != value)
                {
                    m_DataType = value;
                    // A change to DEFAULT updates the field without notifying; only a change to
                    // any other type raises the DataType notification.
                    if (value != BEDATATYPE.DEFAULT)
                        FirePropertyChanged("DataType");
                }
            }
        }

        [PeldevioBrowsable(false)]
        [ForceProjectSerialization]
        [DefaultValue((short)0)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual short IndexRegisterNumber
        {
            get { return m_IndexRegisterNumber; }
            set
            {
                if (m_IndexRegisterNumber != value)
                {
                    m_IndexRegisterNumber = value;
                    FirePropertyChanged("IndexRegisterNumber");
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        [ForceProjectSerialization]
        [DefaultValue(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual bool LogToAuditTrail
        {
            get { return m_LogToAuditTrail; }
            set
            {
                if (m_LogToAuditTrail != value)
                {
                    m_LogToAuditTrail = value;
                    FirePropertyChanged("LogToAuditTrail");
                }
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public virtual string DataTypeFriendlyName
        {
            // Both directions go through BEDATATYPENameConverter and the DataType property, so
            // setting a friendly name follows the DataType notification rule and no separate
            // notification is raised under this property's name.
            get { return BEDATATYPENameConverter.DataTypeToFriendlyName(DataType); }
            set { DataType = BEDATATYPENameConverter.DataTypeFromFriendlyName(value); }
        }

        /// <summary>
        /// Builds a value from the default for the current DataType; subclasses may override to
        /// supply another default.
        /// </summary>
        protected virtual VariantValue GetDefaultValue()
        {
            return new VariantValue(BEDATATYPEConverter.GetDefaultValue(DataType));
        }

        /// <summary>
        /// Takes GetDefaultValue, which an override may replace, and sets its Quality to Uncertain
        /// before returning it.
        /// </summary>
        protected VariantValue GetStartUpValue()
        {
            VariantValue vv = GetDefaultValue();
            vv.Quality = Core.Api.DataSource.DataQuality.Uncertain;
            return vv;
        }

        protected abstract void Toggle();
        protected abstract void IncrementAnalogValue(VariantValue deltaValue);
        [EditorBrowsable(EditorBrowsableState.Always)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
        public abstract VariantValue Value { get; set; }
        /// <summary>
        /// Reads the abstract Value on each access and applies VariantValue's explicit conversion
        /// to double.
        /// </summary>
        protected double DoubleValue => (double)Value;
        /// <summary>
        /// Callers may pass a VariantValue, which is assigned as is, or any other object, which is
        /// wrapped in a new VariantValue; null fails the cast and is wrapped as well.
        /// </summary>
        protected void SetVariantValue(object value)
        {
            var vv = value as VariantValue;
            Value = vv ?? new VariantValue(value);
        }

        /// <summary>
        /// These explicit implementations call the virtual properties rather than the fields, so
        /// overrides and change notifications take effect when the item is reached through IName or
        /// IDataItemBase; DebuggerStepThrough keeps the debugger from stepping into the forwarding
        /// accessors.
        /// </summary>
        string IName.Name { [System.Diagnostics.DebuggerStepThrough] get => Name; [System.Diagnostics.DebuggerStepThrough] set => Name = value; }
        string IDataItemBase.FullName { [System.Diagnostics.DebuggerStepThrough] get => FullName; }
        double IDataItemBase.Offset { [System.Diagnostics.DebuggerStepThrough] get => Offset; [System.Diagnostics.DebuggerStepThrough] set => Offset = value; }
        string IDataItemBase.ReadExpression { [System.Diagnostics.DebuggerStepThrough] get => ReadExpression; [System.Diagnostics.DebuggerStepThrough] set => ReadExpression = value; }
        string IDataItemBase.WriteExpression { [System.Diagnostics.DebuggerStepThrough] get => WriteExpression; [System.Diagnostics.DebuggerStepThrough] set => WriteExpression = value; }
        double IDataItemBase.Gain { [System.Diagnostics.DebuggerStepThrough] get => Gain; [System.Diagnostics.DebuggerStepThrough] set => Gain = value; }
        short IDataItemBase.Size { [System.Diagnostics.DebuggerStepThrough] get => Size; [System.Diagnostics.DebuggerStepThrough] set => Size = value; }
        BEDATATYPE IDataItemBase.DataType { [System.Diagnostics.DebuggerStepThrough] get => DataType; [System.Diagnostics.DebuggerStepThrough] set => DataType = value; }
        string IDataItemBase.DataTypeFriendlyName { [System.Diagnostics.DebuggerStepThrough] get => DataTypeFriendlyName; [System.Diagnostics.DebuggerStepThrough] set => DataTypeFriendlyName = value; }
        short IDataItemBase.IndexRegisterNumber { [System.Diagnostics.DebuggerStepThrough] get => IndexRegisterNumber; [System.Diagnostics.DebuggerStepThrough] set => IndexRegisterNumber = value; }
        bool IDataItemBase.LogToAuditTrail { [System.Diagnostics.DebuggerStepThrough] get => LogToAuditTrail; [System.Diagnostics.DebuggerStepThrough] set => LogToAuditTrail = value; }
        [System.Diagnostics.DebuggerStepThrough]
        void IDataItemBase.Toggle()
        {
            Toggle();
        }

        [System.Diagnostics.DebuggerStepThrough]
        void IDataItemBase.IncrementAnalogValue(VariantValue a)
        {
            IncrementAnalogValue(a);
        }

        /// <summary>
        /// The interface events add and remove handlers on the abstract events, so subclasses own
        /// the storage and raising of these events; QualityChange is protected on the class and
        /// reachable from outside only through IDataItemBase.
        /// </summary>
        event EventHandler IDataItemBase.ValueOn { add => ValueOn += value; remove => ValueOn -= value;}
        event EventHandler IDataItemBase.ValueOff { add => ValueOff += value; remove => ValueOff -= value;}
        event EventHandler<Core.Api.DataSource.ValueChangedEventArgs> IDataItemBase.ValueChangeOrError { add => ValueChangeOrError += value; remove => ValueChangeOrError -= value;}
        event EventHandler<Core.Api.DataSource.ValueChangedEventArgs> IDataItemBase.QualityChange { add => QualityChange += value; remove => QualityChange -= value;}
        /// <summary>
        /// Handlers added through IValue.ValueChange are not stored anywhere, so they are never
        /// called; value change notifications are offered through ValueChangeOrError on
        /// IDataItemBase.
        /// </summary>
        event EventHandler<Core.Api.DataSource.ValueChangedEventArgs> IValue.ValueChange { add { } remove { } }
        /// <summary>
        /// The getter returns the VariantValue as an object; the setter goes through
        /// SetVariantValue, so plain values are wrapped before reaching Value.
        /// </summary>
        object IValue.Value { get => Value; set => SetVariantValue(value);}
    }
}
