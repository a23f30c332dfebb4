namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Runtime.InteropServices;
    using System.ComponentModel;

    using Core.Api.DataSource;
    using Peldevio.ApplicationFramework.Interop.DataSource;

    /// <summary>
    /// Base of every tag: it is a component, raises property-change notifications and exposes a
    /// value through IValue.
    /// </summary>
    public interface IDataItemBase : IComponent, INotifyPropertyChanged, IValue, INamedItem, IName
    {
        /// <summary>
        /// Name qualified with its containers, unlike the plain Name.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Offset and Gain scale the raw controller value.
        /// </summary>
        double Offset { get; set; }

        double Gain { get; set; }

        /// <summary>
        /// Read and write expressions transform the value on its way in and out.
        /// </summary>
        string ReadExpression { get; set; }

        string WriteExpression { get; set; }

        /// <summary>
        /// Number of array elements; 1 means a single value.
        /// </summary>
        short Size { get; set; }

        /// <summary>
        /// Index register that offsets the address when indirect addressing is used.
        /// </summary>
        short IndexRegisterNumber { get; set; }

        /// <summary>
        /// Hides IValue.DataType; DispId 11 and the U2 marshalling fix its COM layout and must stay
        /// as they are.
        /// </summary>
        [DispId(11)]
        [ComAliasName("Peldevio.ApplicationFramework.Interop.DataSource.BEDATATYPE")]
        new BEDATATYPE DataType
        {
            // Passed to COM as a 16-bit unsigned value.
            [return: MarshalAs(UnmanagedType.U2)]
            get;
            // The COM accessors are GetDataType and SetDataType.
            [param: In]
            set; //GetDataType,SetDataType
        }

        /// <summary>
        /// Human-readable form of DataType.
        /// </summary>
        string DataTypeFriendlyName { get; set; }

        /// <summary>
        /// When true, writes to this item are recorded in the audit trail.
        /// </summary>
        bool LogToAuditTrail { get; set; }

        /// <summary>
        /// Inverts a digital value.
        /// </summary>
        void Toggle();

        /// <summary>
        /// Adds deltaValue to an analog value.
        /// </summary>
        void IncrementAnalogValue(VariantValue deltaValue);

        /// <summary>
        /// Occurs when the value of a digital dataitem changes to on
        /// </summary>
        event EventHandler ValueOn;

        /// <summary>
        /// Occurs when the value of a digital dataitem changes to off
        /// </summary>
        event EventHandler ValueOff;

        /// <summary>
        /// Occurs when the value or error status of a dataitem changes
        /// </summary>
        event EventHandler<ValueChangedEventArgs> ValueChangeOrError;
        
        /// <summary>
        /// Raised when only the quality changes.
        /// </summary>
        event EventHandler<ValueChangedEventArgs> QualityChange;
    }
}
