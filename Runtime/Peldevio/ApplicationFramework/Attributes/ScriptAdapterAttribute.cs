using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates the type of the ScriptAdapter to use to consume an object.
    /// </summary>
    /// <remarks>
    /// The class to which this attribute is applied is ignored if the object can be consumed by the default ScriptAdapter.
    /// </remarks>
    [AttributeUsage( AttributeTargets.Class,
                     AllowMultiple = false,
                     Inherited = true )]
    public sealed class ScriptAdapterAttribute : Attribute
    {
        private readonly Type m_AdapterType;

        /// <summary>
        /// Constructor of ScriptAdapterAttribute class.
        /// </summary>
        /// <param name="adapterType">Type of a script adapter.</param>
        public ScriptAdapterAttribute( Type adapterType )
        {
            // The type is stored as given, may be null, and is not checked to be an adapter type.
            m_AdapterType = adapterType;
        }

        /// <summary>
        /// Gets the type of the script adapter for use in creating the adapted object.
        /// </summary>
        public Type AdapterType
        {
            // Returns the declared type only; creating the adapter is left to the reader.
            get { return m_AdapterType; }
        }
    }
}
