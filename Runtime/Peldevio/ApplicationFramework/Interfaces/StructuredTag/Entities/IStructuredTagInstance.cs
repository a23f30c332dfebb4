using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities
{
    /// <summary>
    /// A structured tag instance provides a way to armor the structured type reference in IStructuredType reference to handle any issues that result from the reference being changed.
    /// It can also provide ways to overriding data mapping information for a specific instance while reusing the structured tag definition as it was created in the designer tools.
    /// </summary>
    public interface IStructuredTagInstance : IStructuredTypeReference, IAddressDescripted
    {
        /// <summary>
        /// Optional property containing mapping overrides for the structured tag instance being referenced.
        /// </summary>
        IStructuredTagInstanceMapping InstanceMapping { get; set; }

        /// <summary>
        /// Resets the value of DataItemCount to its default, which is zero.
        /// </summary>
        void ResetDataItemCount();
        
        /// <summary>
        /// Name of the Controller within which this Structured Type Instance Exists.
        /// </summary>
        string ControllerName { get; } 
    }
}
