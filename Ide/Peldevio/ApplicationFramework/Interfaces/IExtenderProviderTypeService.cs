using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the extender provider service to provide extending components list to designer
    /// </summary>
    public interface IExtenderProviderTypeService
    {
        /// <summary>
        /// Adds the extender provider to the service.
        /// </summary>
        /// <param name="extenderProviderType">Type of the extender provider.</param>
        void AddExtenderProviderType(Type extenderProviderType);

        /// <summary>
        /// Removes the extender provider type from the service.
        /// </summary>
        /// <param name="extenderProviderType">Type of the extender provider.</param>
        void RemoveExtenderProviderType(Type extenderProviderType);

        /// <summary>
        /// Gets the extender provider types.
        /// </summary>
        Type[] ExtenderProviderTypes { get; }
    }
}
