using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// Looks up the (type, property) pairs the build skips when it copies properties.
    /// The project names no such pair, so the lookup holds none and no property is skipped.
    /// </summary>
    public class ReflectionExceptedPropertiesService : IReflectionExceptedPropertiesService
    {
        private readonly HashSet<Tuple<Type, string>> m_ExceptedProperties = new HashSet<Tuple<Type, string>>();

        /// <inheritdoc/>
        public bool IsExceptedProperty(Type type, string propertyName)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                if (m_ExceptedProperties.Contains(Tuple.Create(current, propertyName)))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
