using System;

namespace Peldevio.ApplicationFramework.Attributes
{
	/// <summary>
	/// Indicates the default property of a structured property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class )]
    public class StructuredDefaultPropertyAttribute : Attribute
    {
        ///<summary>
        /// Initializes a new instance of StructuredDefaultPropertyAttribute class.
        ///</summary>
        ///<param name="name">The name of the default property.</param>
        public StructuredDefaultPropertyAttribute( string name )
		{
			// The name is not checked to match an actual property of the decorated class.
			Name = name;
		}

		///<summary>
        ///Gets the name of the default property.
		///</summary>
        public string Name { get; private set; }
    }
}
