using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Interfaces.NuGetPackages
{
    /// <summary>
    /// The contract FallbackNuGetPackagesService implements; the members its callers use.
    /// </summary>
    public interface INuGetPackagesService
    {
        ReadOnlyObservableCollection<ResolvedPackage> ResolvedPackages { get; }
        IReadOnlyObservableValue<bool> AreResolvedPackagesDirty { get; }
        IReadOnlyList<string> GetNuGetSources(NuGetPackageSources source, string workingDirectory, bool autoCreateFolders);
        IDictionary<string, string> GetPackageDependencyChainErrorTexts(string packageId, IReadOnlyList<string> versionStrings);
    }
}
