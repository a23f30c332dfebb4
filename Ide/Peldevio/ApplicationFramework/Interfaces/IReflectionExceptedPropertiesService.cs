using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Tells which properties the build skips when it copies a designer object's properties.
    /// </summary>
    public interface IReflectionExceptedPropertiesService
    {
        /// <summary>
        /// Gets whether the property of the type (or of a base type) is skipped.
        /// </summary>
        bool IsExceptedProperty(Type type, string propertyName);
    }
}
