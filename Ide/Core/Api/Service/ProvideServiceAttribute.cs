using System;

namespace Core.Api.Service
{
    /// <summary>
    /// Marks a class as the provider of the service named by its contract type (the tool that
    /// creates it registers it under that type).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvideServiceAttribute : Attribute
    {
        public ProvideServiceAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }
}
