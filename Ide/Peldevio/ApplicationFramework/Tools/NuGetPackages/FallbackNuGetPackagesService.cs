/*
 * Answers every INuGetPackagesService query with empty results: no resolved packages, no sources,
 * no dependency error texts, and a dirty flag that is always false.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;

namespace Peldevio.ApplicationFramework.Tools.NuGetPackages
{
	internal sealed class FallbackNuGetPackagesService : INuGetPackagesService
	{
		#region Fields

		/// <summary>
		/// The inner ObservableCollection is never kept in a field, so nothing can add to it and
		/// the exposed collection stays empty.
		/// </summary>
		private readonly ReadOnlyObservableCollection<ResolvedPackage> _resolvedPackages = new(new());

		#endregion

		#region Interface INuGetPackagesService

		ReadOnlyObservableCollection<ResolvedPackage> INuGetPackagesService.ResolvedPackages => _resolvedPackages;

		/// <summary>
		/// A new ObservableValue holding false is created on every read.
		/// </summary>
		IReadOnlyObservableValue<bool> INuGetPackagesService.AreResolvedPackagesDirty => new ObservableValue<bool>(false);

		IReadOnlyList<string> INuGetPackagesService.GetNuGetSources(NuGetPackageSources source, string workingDirectory, bool autoCreateFolders) => new List<string>();

		IDictionary<string, string> INuGetPackagesService.GetPackageDependencyChainErrorTexts(string packageId, IReadOnlyList<string> versionStrings)
		{
			return new Dictionary<string, string>();
		}

		#endregion
	}
}
