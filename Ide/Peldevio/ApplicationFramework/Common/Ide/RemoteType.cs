using System;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Ide
{
    /// <summary>
    /// This type holds data about a clr type as well as methods that are used to to compare clr types.
    /// </summary>
    [Serializable]
    public class RemoteType : IRemoteType, IEquatable<IRemoteType>
    {
        /// <summary>
        /// A single shared zero-length array for callers needing "no types", so each such call does
        /// not allocate a new array.
        /// </summary>
        public static readonly IRemoteType[] EmptyTypes = new RemoteType[0];

        /// <summary>
        /// Needed for serialization and for callers that fill the properties afterwards; every
        /// member stays null or false until set.
        /// </summary>
        public RemoteType()
        {
        }

        /// <summary>
        /// Constructor for a remote type
        /// </summary>
        /// <param name="type">A type that will be used to populate all the members of this class</param>
        public RemoteType(Type type)
            :this(type, new RemoteAssembly(type.Assembly))
        {
        }

        /// <summary>
        /// Constructor for a remote type
        /// </summary>
        /// <param name="type">A type that will be used to populate all the members of this class</param>
        /// <param name="remoteAssembly">Remote assembly </param>
        public RemoteType(Type type, IRemoteAssembly remoteAssembly)
        {
            Assembly = remoteAssembly;
            Name = type.Name;
            Namespace = type.Namespace;
            IsSupportedInCF = TypeSupportVerifier.IsTypeSupportedInCF(type);
            IsAbstract = type.IsAbstract;
            IsInterface = type.IsInterface;
            AssemblyQualifiedName = type.AssemblyQualifiedName;
            FullName = type.FullName;
            // Only a public or non-public constructor with no parameters counts; a type that is
            // constructible only through parameters reports false.
            HasDefaultConstructor = ReflectionOnlyHelper.GetConstructor(type, Type.EmptyTypes) != null;
        }


        #region Implementation of IRemoteType

        /// <summary>
        /// Remote assembly
        /// </summary>
        public IRemoteAssembly Assembly { get; set; }

        /// <summary>
        /// This is data contains the name of the type
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This is data contains the name of the namespace where this type is defined.
        /// </summary>
        public string Namespace { get; set; }

        /// <summary>
        /// This is data contains the full name of the type
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// This is data contains the assembly qualified name of the type
        /// </summary>
        public string AssemblyQualifiedName { get; set; }

        /// <summary>
        /// This indicates whether this type is abstract or not.
        /// </summary>
        public bool IsAbstract { get; set; }

        /// <summary>
        /// This indicates whether this type is a interface or not
        /// </summary>
        public bool IsInterface { get; set; }

        /// <summary>
        /// This indicates whether this type can be instantiated by calling its default constructor
        /// </summary>
        public bool HasDefaultConstructor { get; set; }

        /// <summary>
        /// This indicates whether this type is supported in CompactFramework
        /// </summary>
        public bool IsSupportedInCF { get; set; }

        #endregion

        #region Implementation of IEquatable<IRemoteType>

        protected virtual bool Equals(IRemoteType other)
        {
            // Null only counts as unequal; a null AssemblyQualifiedName or Assembly on this
            // instance throws, so both must be set before comparing, as the parameterless
            // constructor leaves them unset.
            return (!ReferenceEquals(null, other))
                            && (AssemblyQualifiedName.Equals(other.AssemblyQualifiedName))
                            && (Assembly.Equals(other.Assembly));
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="T:System.Object"/>.</returns>
        public override int GetHashCode() 
        {
            // XOR cannot overflow, so unchecked changes nothing here; it only guards against later
            // arithmetic being added to the combination.
            unchecked 
            {
                // Hashes the same two members Equals compares, so equal descriptions land in the
                // same hash bucket; both must be non-null and unchanged while the instance is held
                // in a hash set or used as a dictionary key.
                return AssemblyQualifiedName.GetHashCode() ^ Assembly.GetHashCode();
            }
        }

        #endregion

        #region Implementation of IRemoteType

        /// <summary>
        /// The interface method forwards to the protected virtual Equals so derived types can
        /// refine equality while callers going through IEquatable still reach the override.
        /// </summary>
        bool IEquatable<IRemoteType>.Equals(IRemoteType other)
        {
            return Equals(other);
        }

        IRemoteAssembly IRemoteType.Assembly { get { return Assembly; } }

        string IRemoteType.Name { get { return Name; } }

        string IRemoteType.FullName { get { return FullName; } }

        string IRemoteType.Namespace { get { return Namespace; } }

        /// <summary>
        /// These members are settable through the interface, while Name, FullName, Namespace and
        /// Assembly are read-only there and can change only through the public class properties.
        /// </summary>
        string IRemoteType.AssemblyQualifiedName { get { return AssemblyQualifiedName; } set { AssemblyQualifiedName = value; } }

        bool IRemoteType.IsAbstract { get { return IsAbstract; } set { IsAbstract = value; } }

        bool IRemoteType.IsInterface { get { return IsInterface; } set { IsInterface = value; } }

        bool IRemoteType.HasDefaultConstructor { get { return HasDefaultConstructor; } set { HasDefaultConstructor = value; } }

        bool IRemoteType.IsSupportedInCF { get { return IsSupportedInCF; } set { IsSupportedInCF = value; } }

        #endregion
    }
}
