using System;
using System.ComponentModel;


namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates that the property can be bound.
    /// </summary>
    /// <remarks>
    /// <para>The kind of data types that can be bound is as follows :
    /// - Boolean
    /// - SByte	
    /// - Byte	
    /// - Int16	
    /// - UInt16
    /// - Int32	
    /// - UInt32	
    /// - Int64	
    /// - UInt64
    /// - Single	
    /// - Double	
    /// - String</para>
    /// </remarks>
    [AttributeUsage( AttributeTargets.Property, AllowMultiple = false, Inherited = true )]
    public sealed class IsBindableAttribute : Attribute
    {
        private readonly BindableTargets m_BindableTargets;

        /// <summary>
        /// Marks a property bindable on every target.
        /// </summary>
        public IsBindableAttribute()
            : this( BindableTargets.All )
        {
        }

        /// <summary>
        /// Constructs a new IsBindableAttribute.
        /// </summary>
        /// <param name="bindableTargets"> Bindable Targets.</param>
        public IsBindableAttribute( BindableTargets bindableTargets )
        {
            // The flags are stored unchanged, so combinations such as PC | CE (same as All) or
            // None are allowed; None marks a property with no bindable target.
            m_BindableTargets = bindableTargets;
        }

        /// <summary>
        /// Gets the bindable targets.
        /// </summary>
        public BindableTargets BindableTargets
        {
            get
            {
                // Test individual targets with HasFlag or a bitwise AND, since the value may hold
                // several flags.
                return m_BindableTargets;
            }
        }
    }
}
