using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates that the Guid held by the property is replaced on import.
    /// </summary>
    [AttributeUsage( AttributeTargets.Property, AllowMultiple = false )]
    public class ReplaceGuidOnImportAttribute : Attribute
    {
        /// <summary>
        /// Constructor of ReplaceGuidOnImportAttribute class.
        /// </summary>
        public ReplaceGuidOnImportAttribute()
        {
        }
    }
}
