/*
 * Keeps one remote assembly per identity of name, culture and public key token, so different
 * versions of the same assembly share a slot. When a second one arrives, GetPrefferedAssembly
 * picks which to keep. The constructor leaves the set empty; Clear empties it and adds
 * Core.Api.dll from the startup path.
 */
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IRemoteAssembly = Peldevio.ApplicationFramework.Interfaces.IRemoteAssembly;

namespace Peldevio.ApplicationFramework.Common.Ide
{
	/// <summary>
	/// Resolves and binds assemblies, within the remote project, that are loaded dynamically or statically.
	/// </summary>
	public class RemoteAssemblyBinder
	{
		readonly string baseDirectory;
		readonly Dictionary<string, IRemoteAssembly> assemblies;

		public RemoteAssemblyBinder(string baseDirectory)
		{
			this.baseDirectory = baseDirectory;
			assemblies = new Dictionary<string, IRemoteAssembly>();
		}

		/// <summary>
		/// This is a live view of the dictionary values, so adding an assembly while enumerating it
		/// throws.
		/// </summary>
		public IEnumerable<IRemoteAssembly> Assemblies => assemblies.Values;

		public void AddAssembly(IRemoteAssembly remoteAssembly)
		{
			AssemblyName assemblyName = new AssemblyName(remoteAssembly.FullName);
			// Version is left out of the key; for a neutral culture the middle part is empty,
			// giving "Foo,," followed by the token string.
			var key = $"{assemblyName.Name},{assemblyName.CultureInfo.Name},{assemblyName.GetPublicKeyTokenString()}";
			// The incoming assembly replaces the stored one unless the preference returns the
			// stored instance itself.
			if (assemblies.TryGetValue(key, out var currentRemoteAssembly) && GetPrefferedAssembly(currentRemoteAssembly, remoteAssembly) == currentRemoteAssembly)
			{
				return;
			}

			assemblies[key] = remoteAssembly;
		}

		public void Clear()
		{
			RemoteAssembly remoteAssembly = null;
			assemblies.Clear();

			// Assembly.LoadFrom throws if the file is missing, leaving the set empty.
			AddAssembly(remoteAssembly = new RemoteAssembly(Assembly.LoadFrom(Path.Combine(PeldevioApplication.StartupPath, "Core.Api.dll"))));
		}

		public IRemoteAssembly GetPrefferedAssembly(IRemoteAssembly firstAssembly, IRemoteAssembly secondAssembly)
		{
			if (firstAssembly == null)
			{
				throw new System.ArgumentNullException(nameof(firstAssembly));
			}

			if (secondAssembly == null)
			{
				throw new System.ArgumentNullException(nameof(secondAssembly));
			}

			var firstAssemblyName = new AssemblyName(firstAssembly.FullName);
			var secondAssemblyName = new AssemblyName(secondAssembly.FullName);
			if (!AreSameAssemblies(firstAssemblyName, secondAssemblyName))
			{
				throw new System.InvalidOperationException("Can't compare different assemblies");
			}

			// Preference order: a GAC assembly over a non-GAC one, then one whose location starts
			// with the base directory, checking the first argument before the second, then the
			// higher version, with ties going to the first. Example: two non-GAC copies outside
			// the base directory at 1.0 and 2.0 give the 2.0 one.
			if (firstAssembly.GlobalAssemblyCache && !secondAssembly.GlobalAssemblyCache)
			{
				return firstAssembly;
			}

			if (secondAssembly.GlobalAssemblyCache && !firstAssembly.GlobalAssemblyCache)
			{
				return secondAssembly;
			}

			if (IsOutsideProjectDirectory(firstAssembly))
			{
				return firstAssembly;
			}

			if (IsOutsideProjectDirectory(secondAssembly))
			{
				return secondAssembly;
			}

			return firstAssemblyName.Version >= secondAssemblyName.Version ? firstAssembly : secondAssembly;
		}

		private bool AreSameAssemblies(AssemblyName a, AssemblyName b)
		{
			if (a.Name != b.Name)
			{
				return false;
			}

			if (a.CultureInfo.Name != b.CultureInfo.Name)
			{
				return false;
			}

			if (a.GetPublicKeyTokenString() != b.GetPublicKeyTokenString())
			{
				return false;
			}

			return true;
		}

		private bool IsOutsideProjectDirectory(IRemoteAssembly a)
		{
			var location = a.Location;
			if (string.IsNullOrEmpty(location))
			{
				return false;
			}

			// The match is a case-sensitive, culture-sensitive prefix test on the path string.
			return location.StartsWith(baseDirectory);
		}

	}

}
