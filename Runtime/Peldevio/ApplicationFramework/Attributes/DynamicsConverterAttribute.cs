using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates the name of the JavaScript function that is used to assist in converting between the Working Script value format and the DataItem value format.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The DynamicsConverter attribute is used to indicate the JavaScript function name is to be used 
    /// when converting between the Working Script value format and the DataItem value format.
    /// </para>
    /// <para>
    /// The attribute also allows the function TypeName (used to specify the type of the value being passed or returned) 
    /// and Description to be specified.
    /// </para>
    /// </remarks>
    [AttributeUsage( AttributeTargets.Class, AllowMultiple = false, Inherited = true )]
    public class DynamicsConverterAttribute : Attribute
    {
        private string m_Name;
        private string m_TypeName;
        private string m_Description;

        /// <summary>
        /// Constructor of DynamicsConverterAttribute class.
        /// </summary>
        /// <param name="name">Converter layer name.</param>
        public DynamicsConverterAttribute( string name )
        {
            // Only Name is set by the constructor; TypeName and Description stay null unless set
            // as named arguments.
            m_Name = name;
        }

        /// <summary>
        /// The property specified the type name of the property added in the Working Script.
        /// </summary>
        /// <remarks>
        /// The type that is the Working Script variable type and the respective DataItem data type.
        /// </remarks>
        public string TypeName
        {
            // Null when not set in the attribute declaration, so readers should not assume a type
            // name is present.
            get { return m_TypeName; }
            set { m_TypeName = value; }
        }

        /// <summary>
        /// Gets or sets the name of the JavaScript function that is 
        /// to be used when converting between the Working Script value
        /// format and the DataItem value format.
        /// </summary>
        /// <remarks>
        /// This property is the name of the JavaScript conversion function that will be called.  
        /// </remarks>
        public string Name
        {
            // The setter can replace the constructor-supplied function name, so the value read
            // back is the last one assigned.
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// Gets or sets a value describing the purpose of the function.
        /// </summary>
        public string Description
        {
            // Null unless assigned; it is purely descriptive and plays no part in the conversion.
            get { return m_Description; }
            set { m_Description = value; }
        }
    }
}
