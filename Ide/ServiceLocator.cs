using System;
using System.Collections.Generic;

/// <summary>
/// The transfer GUI's services, one instance of each. The host that starts the GUI registers the
/// services it supplies (such as the transfer service); a concrete class that nobody registered is
/// created on first request with its parameterless constructor and shared from then on.
/// </summary>
internal static class ServiceLocator
{
    private static readonly Dictionary<Type, object> Services = new Dictionary<Type, object>();

    public static void Register<TService>(TService service)
    {
        lock (Services)
        {
            Services[typeof(TService)] = service;
        }
    }

    public static TService GetService<TService>()
    {
        lock (Services)
        {
            object service;
            if (!Services.TryGetValue(typeof(TService), out service))
            {
                Type type = typeof(TService);
                if (type.IsAbstract || type.IsInterface || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    throw new InvalidOperationException("No " + type.Name + " is registered.");
                }

                service = Activator.CreateInstance(type);
                Services[type] = service;
            }

            return (TService)service;
        }
    }
}
