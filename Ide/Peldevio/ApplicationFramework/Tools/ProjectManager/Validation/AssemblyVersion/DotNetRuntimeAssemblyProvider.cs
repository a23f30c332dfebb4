namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.IO;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Interfaces.Constants;
    using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;

    using Core.Api.Utilities;

    /// <summary>
    /// Resolves the assembly file informations from the installed .NET runtime.
    /// </summary>
    internal sealed class DotNetRuntimeAssemblyProvider : IDotNetRuntimeAssemblyProvider
    {
        #region Fields

        private readonly ILazy<IIxEnvironmentService> ixEnvironmentService;
        private readonly AssemblyUtility assemblyUtility;
        private readonly IDirectoryWrapper directory;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNetRuntimeAssemblyProvider"/> class.
        /// </summary>
        /// <param name="ixEnvironmentService">The ixEnvironmentService.</param>
        /// <param name="assemblyUtility">The assemblyUtility.</param>
        /// <param name="directory">The directory wrapper.</param>
        public DotNetRuntimeAssemblyProvider(ILazy<IIxEnvironmentService> ixEnvironmentService, AssemblyUtility assemblyUtility, IDirectoryWrapper directory)
        {
            Assert.IsNotNull(ixEnvironmentService, nameof(ixEnvironmentService));
            Assert.IsNotNull(assemblyUtility, nameof(assemblyUtility));
            Assert.IsNotNull(directory, nameof(directory));

            this.ixEnvironmentService = ixEnvironmentService;
            this.assemblyUtility = assemblyUtility;
            this.directory = directory;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Collects all assemblies from WindowsDesktop.App and Microsoft.NETCore.App.
        /// </summary>
        /// <returns>
        /// All assemblies in the installed .NET Runtimes.
        /// </returns>
        public IReadOnlyCollection<AssemblyFileInformation> GetDotNetRuntimeAssemblyFileInformation()
        {
            // Each runtime contributes files from at most one version folder; a runtime that is
            // not installed in the required major version gives an empty list.
            var windowsDesktopRuntimeAssemblyFilePaths = this.CollectAssembliesFromMicrosoftRuntime("Microsoft.WindowsDesktop.App");
            var coreAssemblyFilePaths = this.CollectAssembliesFromMicrosoftRuntime("Microsoft.NETCore.App");

            var assembliesFromWindowsDesktopRuntime = windowsDesktopRuntimeAssemblyFilePaths;
            // Core runtime files whose assembly identity also appears under WindowsDesktop.App are
            // dropped here, so a shared assembly is always taken in its WindowsDesktop.App
            // version.
            var assembliesFromCoreRuntime = coreAssemblyFilePaths.Except(windowsDesktopRuntimeAssemblyFilePaths, this.assemblyUtility.AssemblyFilesAreEqual, AssemblyUtility.GetAssemblyHashCode).ToList();

            // NOTE: Here is a priority of matching assemblies used. The versions resolved from Microsoft.WindowsDesktop.App
            // are taken first, and Microsoft.NETCore.App is used only for the assemblies being not part of it.
            var allAssemblies = assembliesFromWindowsDesktopRuntime.Concat(assembliesFromCoreRuntime);

            // Distinct keeps the first match, so duplicates within one runtime collapse to
            // whichever file came first, and WindowsDesktop.App entries still win over Core ones.
            return allAssemblies.Distinct(this.assemblyUtility.AssemblyFilesAreEqual, AssemblyUtility.GetAssemblyHashCode).ToArray();
        }

        private IReadOnlyCollection<AssemblyFileInformation> CollectAssembliesFromMicrosoftRuntime(string runtimeName)
        {
            // The runtime folder sits under the SDK path from the environment service; it is
            // resolved through the lazy wrapper only when collecting, not at construction.
            var runtimePath = Path.Combine(this.ixEnvironmentService.Value.GetDotNetSdkPath(), DotNet.RuntimeFolder, runtimeName);
            var runtimeVersionDirectories = this.directory.GetDirectories(runtimePath);
            
            var requiredVersion = DotNetSdkConfig.RequiredNetSdkVersion.ToVersion();
            // Version folder names are parsed and only those with the same major version as the
            // required SDK are kept; the highest wins, e.g. 8.0.2 and 8.0.11 give 8.0.11, while
            // 7.0.20 is ignored.
            var filteredRuntimeVersionsDirs = runtimeVersionDirectories
                .Select(p => Path.GetFileName(p).ToVersion())
                .Where(v => v.Major == requiredVersion.Major)
                .Max();
            // Max over an empty sequence of references yields null instead of throwing, which is
            // the case when no folder matches the required major version.
            if (filteredRuntimeVersionsDirs == null)
                return Array.Empty<AssemblyFileInformation>();

            // The folder is rebuilt from the parsed version's string, so it has to print exactly
            // like the folder name on disk to point at an existing directory.
            var filteredRuntimeVersionsDir = Path.Combine(runtimePath, filteredRuntimeVersionsDirs.ToString());

            return this.assemblyUtility.GetAssemblies(filteredRuntimeVersionsDir, null);
        }
        #endregion
    }
}
