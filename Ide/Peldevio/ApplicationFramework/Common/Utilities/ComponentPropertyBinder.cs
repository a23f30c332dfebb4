using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Provides property binding for certain components.
    /// </summary>
    public class ComponentPropertyBinder : ComponentPropertyBinderCF
    {
         /// <summary>
        /// Gets the name of the component's default property.
        /// </summary>
        /// <param name="bindableComponent">Instance of a component.</param>
        /// <returns correctCode="true">Name of the default property.</returns>
        protected override string GetDefaultProperty(IBindableComponent bindableComponent)
        {
            // Reads attributes through TypeDescriptor, so attributes added at runtime by type
            // descriptor providers are included.
            DefaultPropertyAttribute defaultAttribute =
                TypeDescriptor.GetAttributes(bindableComponent)
                         .OfType<DefaultPropertyAttribute>()
                         .FirstOrDefault();

            // A component without DefaultPropertyAttribute yields an empty name rather than null.
            return (defaultAttribute == null) ? string.Empty : defaultAttribute.Name;
        }
    }
}
