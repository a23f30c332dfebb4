using System;
namespace Peldevio.ApplicationFramework.Interfaces
{
    // The reason we do not use the Type class is that we want to raise type information
    // from a Type that must have already been loaded. This lets us discover information
    // about a file without loading it into a Type.
    public interface IRemoteType : IEquatable<IRemoteType>
    {
        /// <summary>
        /// The remote assembly interface where the type resides.
        /// </summary>
        IRemoteAssembly Assembly { get; }

        // A simple name (excluding name spaces)
        string Name { get; }

        // The full name of the type including namespaces
        string FullName { get; }

        // The namespace of the type without the type name.
        string Namespace { get; }

        // The full type name, including namespace and the name of the assembly from which
        // the type after loaded. Useful during deserialization operations where the System
        // Framework can't find the type when deserializing (eg. a type from an assembly that
        // has not been loaded, etc.).
        string AssemblyQualifiedName { get; set; }

        /// <summary>
        /// These flags are stored as plain values so checks like abstract, interface or default
        /// constructor need no loaded Type.
        /// </summary>
        bool IsAbstract { get; set; }
        bool IsInterface { get; set; }
        bool HasDefaultConstructor { get; set; }
        /// <summary>
        /// Marks whether the type can be used on the Compact Framework target.
        /// </summary>
        bool IsSupportedInCF { get; set; }
    }
}
