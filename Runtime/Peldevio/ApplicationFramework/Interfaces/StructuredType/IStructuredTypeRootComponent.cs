using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType
{
    /// <summary>
    /// This is the primary interface that should be used describing a structured tag or structured data type.  
    /// A structured tag is a structured data type but with a controller association, which is why the IStructuredType interface can not be described as a ITag.
    /// </summary>
    public interface IStructuredTypeRootComponent : 
        ITag
    {
        /// <summary>
        /// Collection of members, which consist of multiple types, see ITag for the possible types.
        /// </summary>
        IEnumerable<ITag> Members { get; }

        /// <summary>
        /// Base type constraint for new instances of the structured type.
        /// </summary>
        IStructuredTypeReference BaseType { get; }

        /// <summary>
        /// Name of the Controller for which this Structured Tag belongs.
        /// This can not be designated for structured data types and will therefore a null or empty string.
        /// </summary>
        string ControllerName { get; set; }
    }
}
