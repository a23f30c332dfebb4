using System;
using System.IO;
using System.Reflection;
using Core.Controls.Api.Platform;
using IRemoteAssembly = Peldevio.ApplicationFramework.Interfaces.IRemoteAssembly;

namespace Peldevio.ApplicationFramework.Common.Ide
{
	/// <summary>
	/// An assembly, loaded dynamically or statically, within the remote project.
	/// </summary>
	[Serializable]
	public class RemoteAssembly : IRemoteAssembly, IEquatable<IRemoteAssembly>
	{
		/// <summary>
		/// Initializes an instance of the <see cref="RemoteAssembly"/> class.
		/// </summary>
		public RemoteAssembly()
		{ }

		/// <summary>
		/// Initializes an instance of the <see cref="RemoteAssembly"/> class from the given assembly.
		/// </summary>
		/// <param name="assembly">The assembly to copy.</param>
		public RemoteAssembly(Assembly assembly)
		{
			// Only strings and flags are copied, so this object can be serialized and used without
			// holding the Assembly itself.
			Name = assembly.GetName().Name;
			// The GAC flag may be true even when the runtime says otherwise; see
			// GetGlobalAssemblyCacheValue.
			GlobalAssemblyCache = GetGlobalAssemblyCacheValue(assembly);
			FullName = assembly.FullName;
			Location = assembly.Location;
		}
		#region Members
		#region Public Properties

		/// <summary>
		/// The name (short name) of the assembly.  (e.g. "BaseControls", or the actual Assembly.Name)
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the full name of the assembly (usually returned by GetName()).
		/// </summary>
		public string FullName { get; set; }

		/// <summary>
		/// Full path of the assembly.  Where the DLL is located on the disk.
		/// </summary>
		public string Location { get; set; }

		/// <summary>
		/// Gets a value indicating whether the assembly was loaded
		/// from the global assembly cache.
		/// <c>true</c> if the assembly was loaded from the global
		/// assembly cache; otherwise, <c>false</c>.
		/// </summary>
		public virtual bool GlobalAssemblyCache { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the assembly is targeting the .NET Compact Framework.
		/// <c>true</c> if the assembly is targeting the .NET Compact Framework;
		/// otherwise, <c>false</c>.
		/// </summary>
		public virtual bool TargetsCompactFramework { get; set; }

		#endregion
		#endregion

		#region Overrides of Object

		/// <inheritdoc/>
		public override int GetHashCode() => FullName.GetHashCode() ^ Location.GetHashCode();

		/// <inheritdoc/>
		public override bool Equals(object obj) => Equals(obj as IRemoteAssembly);

		#endregion

		#region Implementation of IEquatable<IRemoteAssembly>

		/// <summary>
		/// Compares for equality against the specified other instance.
		/// </summary>
		/// <param name="other">The other object to compare.</param>
		/// <returns>Returns <c>true</c> if the objects are equal; otherwise, <c>false</c>.</returns>
		protected virtual bool Equals(IRemoteAssembly other)
		{
			// Equality requires both the full name and the location to match, so the same assembly
			// loaded from two folders counts as two entries. This matches GetHashCode, which
			// combines the same two fields.
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			if (FullName.Equals(other.FullName))
			{
				// Both comparisons are ordinal and case-sensitive, so paths that differ only in
				// letter case are unequal.
				return Location.Equals(other.Location);
			}

			return false;
		}

		#endregion

		private bool GetGlobalAssemblyCacheValue(Assembly assembly)
		{
			// Assemblies placed beside the Compact Framework assemblies are treated as if they were in the global assembly cache.
			if (string.Compare(
					Path.GetDirectoryName(assembly.Location),
					Path.GetDirectoryName(Directories.CompactFrameworkPath),
					true) == 0)
			{
				return true;
			}

			return assembly.GlobalAssemblyCache;
		}

		#region Implementation of IRemoteAssembly

		string IRemoteAssembly.Name { get => Name; set => Name = value; }
		string IRemoteAssembly.Location { get => Location; set => Location = value; }
		string IRemoteAssembly.FullName { get => FullName; set => FullName = value; }
		bool IRemoteAssembly.GlobalAssemblyCache { get => GlobalAssemblyCache; set => GlobalAssemblyCache = value; }
		bool IRemoteAssembly.TargetsCompactFramework { get => TargetsCompactFramework; set => TargetsCompactFramework = value; }
		bool IEquatable<IRemoteAssembly>.Equals(IRemoteAssembly other) => Equals(other);

		#endregion
	}
}
