using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides an array with all element names that can
    /// be inserted in a sceen.
    /// </summary>
    /// <remarks>
    /// The returned list of names is sorted.
    /// </remarks>
    public interface IObjectType
    {
        /// <summary>
        /// Pairs the name shown to users with the element's CLR type.
        /// </summary>
        string Name { get; set; }        
        Type Type { get; set; }
    }
}
