using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Indicates if design time tools should create default data items.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The NoDefaultDataItem is used to specify that design-time tools for creating default data items should not be used 
    /// with this Class.
    /// </para>
    /// </remarks>
    [AttributeUsage( AttributeTargets.Class )]
    public sealed class NoDefaultDataItemAttribute : Attribute
    {
        /// <summary>Creates a new NoDefaultDataItemAttribute with the default value.</summary>
        public NoDefaultDataItemAttribute()
        {
        }        

    }
}
