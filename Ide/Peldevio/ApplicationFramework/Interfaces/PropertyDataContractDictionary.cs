using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Implements the basic functionality of a property data contract wrapper.
    /// </summary>    
    [CollectionDataContract]
    public class PropertyDataContractDictionary<K, T> : Dictionary<K, T>
    {
        /// <summary>
        /// Initializes a new instance of the PropertyDataContractDictionary class.
        /// </summary>
        public PropertyDataContractDictionary() : base() 
        {
        }
    }
}
