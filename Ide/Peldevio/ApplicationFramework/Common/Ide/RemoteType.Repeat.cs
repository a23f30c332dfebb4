/*
 * Captures a serializable snapshot of a System.Type: its names, its assembly wrapper, its abstract
 * and interface flags, whether it has a parameterless constructor, and whether TypeSupportVerifier
 * reports it as CF-supported. The type-based constructors read all of this once, so later changes
 * come only through the property setters. Two instances are equal when both the assembly-qualified
 * name and the assembly wrapper are equal. The hash code mixes the same two values, so instances
 * can serve as dictionary keys. The explicit IRemoteType members forward to the public properties.
 */
namespace Peldevio.ApplicationFramework.Common.Ide
{
    using System;
    using System.Reflection;
    using Peldevio.ApplicationFramework.Interfaces;

    [Serializable]
    public class RemoteType : IRemoteType, IEquatable<IRemoteType>
    {
        /// <summary>
        /// Shared zero-length result for callers that have no types to return.
        /// </summary>
        public static readonly IRemoteType[] EmptyTypes = new RemoteType[0];

        public RemoteType()
        {
        }

        /// <summary>
        /// Builds a new RemoteAssembly wrapper for the type's assembly; the other overload lets
        /// many types share one wrapper.
        /// </summary>
        public RemoteType(Type type)
            : this(type, new RemoteAssembly(type.Assembly))
        {
        }

        public RemoteType(Type type, IRemoteAssembly remoteAssembly)
        {
            this.Assembly = remoteAssembly;
            this.Name = type.Name;
            this.IsAbstract = type.IsAbstract;
            this.IsInterface = type.IsInterface;
            // A non-null result from the constructor lookup with Type.EmptyTypes as the parameter
            // list means a parameterless constructor was found.
            this.HasDefaultConstructor = ReflectionOnlyHelper.GetConstructor(type, Type.EmptyTypes) != null;
            this.IsSupportedInCF = TypeSupportVerifier.IsTypeSupportedInCF(type);
            this.Namespace = type.Namespace;
            this.FullName = type.FullName;
            this.AssemblyQualifiedName = type.AssemblyQualifiedName;
        }

        public IRemoteAssembly Assembly { get; set; }

        public string Name { get; set; }

        public string Namespace { get; set; }

        public string FullName { get; set; }

        public string AssemblyQualifiedName { get; set; }

        public bool IsAbstract { get; set; }

        public bool IsInterface { get; set; }

        public bool HasDefaultConstructor { get; set; }

        public bool IsSupportedInCF { get; set; }

        protected virtual bool Equals(IRemoteType other)
        {
            if (other == null)
            {
                return false;
            }

            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            // Both properties must be set, because after the parameterless constructor they are
            // null and this line throws NullReferenceException. The string comparison here is
            // ordinal and case-sensitive.
            return this.AssemblyQualifiedName.Equals(other.AssemblyQualifiedName) && this.Assembly.Equals(other.Assembly);
        }

        public override int GetHashCode()
        {
            return this.AssemblyQualifiedName.GetHashCode() ^ this.Assembly.GetHashCode();
        }

        bool IEquatable<IRemoteType>.Equals(IRemoteType other)
        {
            return Equals(other);
        }

        IRemoteAssembly IRemoteType.Assembly
        {
            get { return this.Assembly; }
        }

        string IRemoteType.Name
        {
            get { return this.Name; }
        }

        string IRemoteType.FullName
        {
            get { return this.FullName; }
        }

        string IRemoteType.Namespace
        {
            get { return this.Namespace; }
        }

        /// <summary>
        /// Unlike the interface members above, these from here on are also writable through the
        /// interface.
        /// </summary>
        string IRemoteType.AssemblyQualifiedName
        {
            get { return this.AssemblyQualifiedName; }
            set { this.AssemblyQualifiedName = value; }
        }

        bool IRemoteType.IsAbstract
        {
            get { return this.IsAbstract; }
            set { this.IsAbstract = value; }
        }

        bool IRemoteType.IsInterface
        {
            get { return this.IsInterface; }
            set { this.IsInterface = value; }
        }

        bool IRemoteType.HasDefaultConstructor
        {
            get { return this.HasDefaultConstructor; }
            set { this.HasDefaultConstructor = value; }
        }

        bool IRemoteType.IsSupportedInCF
        {
            get { return IsSupportedInCF; }
            set { IsSupportedInCF = value; }
        }
    }
}
