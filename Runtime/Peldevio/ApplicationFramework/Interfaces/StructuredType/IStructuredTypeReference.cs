using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType
{
    /// <summary>
    /// A structured type instance provides a way to armor the structured type reference in the instance from any changes that happen to the structured type itself.
    /// </summary>
    public interface IStructuredTypeReference : IName
    {
        /// <summary>
        /// TypeName of the structured type, the instance is referencing.
        /// </summary>
        string TypeName { get; set; }
    }
}
