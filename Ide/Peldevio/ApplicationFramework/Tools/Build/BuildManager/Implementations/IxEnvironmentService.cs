/*
 * Resolves the folders and executables the build manager needs from where the running assemblies
 * sit, the registry, environment variables and an optional DotnetSettings.ini. The root is the
 * folder holding the executing assembly. The source folder is cut from the root and checked
 * against a marker file. Whether an installed product is running, found through a registry key
 * built from the entry path, and whether deep debugging is on together pick the .NET base path and
 * SDK folder. Nothing is cached, so every call repeats the registry and file lookups.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Common.IO;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Implementations
{
    internal sealed class IxEnvironmentService : IIxEnvironmentService
    {
        /// <summary>
        /// File, directory, registry and environment lookups go through these wrappers; assembly
        /// locations, the app domain and the OS architecture are read directly.
        /// </summary>
        private readonly IFileWrapper _fileWrapper;
        private readonly IDirectoryWrapper _directoryWrapper;
        private readonly IEnvironmentWrapper _environmentWrapper;

        /// <summary>
        /// Marker file that must exist in the folder GetIXSourceFolder returns.
        /// </summary>
        public const string DIRECTORY_BUILD_PROPS = "Directory.Build.Brand.props";
        public const string IX_DEV_DIRECTORY = "IXSOURCE";
        private const string UPDATE_DRIVERS_PATH = @"SOFTWARE\Norrino\Shared files\OPC Drivers";

        public IxEnvironmentService(IFileWrapper fileWrapper, IDirectoryWrapper directoryWrapper, IEnvironmentWrapper environmentWrapper)
        {
            _fileWrapper = fileWrapper;
            _directoryWrapper = directoryWrapper;
            _environmentWrapper = environmentWrapper;
        }

        #region Private methods
        [ExcludeFromCodeCoverage]
        private string GetIXRoot()
        {
            // GetParent of the assembly's file path yields the folder that contains it, so the
            // root is the executing assembly's own directory.
            var parentDir = _directoryWrapper.GetParent(Assembly.GetExecutingAssembly().Location);
            return parentDir.FullName;
        }

        private string GetIXSourceFolder()
        {
            var ixSource = GetIXRoot();
            //strip away dev suffix if any
            int index = ixSource.IndexOf("-Dev", StringComparison.OrdinalIgnoreCase);
            // The cut is made at the first match and drops everything after it, subfolders
            // included: "C:\IX-Dev\Bin" becomes "C:\IX", "C:\IX-7\Bin" is cut at the plain hyphen
            // to "C:\IX", and a path without a hyphen is kept whole.
            if (index == -1) // check alternative with '-'
                index = ixSource.IndexOf("-", StringComparison.OrdinalIgnoreCase);
            if (index >= 0)
                ixSource = ixSource.Substring(0, index);

            //check if we have found the correct folder with our 'marker'
            Assert.IsTrue(_fileWrapper.Exists(Path.Combine(ixSource, DIRECTORY_BUILD_PROPS)), "IX source folder could not be found at :" + ixSource);
            return ixSource;
        }

        private string GetUpdateDriversDir()
        {
            var updateDriversDir = _environmentWrapper.GetRegistryValue($@"HKEY_LOCAL_MACHINE\{UPDATE_DRIVERS_PATH}");

            // A missing value gives an empty string, not null; a stored value is made absolute, so
            // a relative entry resolves against the current working directory.
            return updateDriversDir != null ? Path.GetFullPath(updateDriversDir.ToString()!) : string.Empty;
        }

        private string GetDotNetSdkPath()
        {
            var basePath = GetDotnetBasePath();
            // Development runs and deep-debug runs use ".DotNet"; only an installed run without
            // deep debugging uses "DOTNET".
            var dotnetPath = !IsExecutingInstalledIx() || IsDebugLevelDeep()
                ? @".DotNet\dotnet.exe"
                : @"DOTNET\dotnet.exe";

            // Base path, relative segment and architecture folder are joined in that order, so an
            // unsupported OS architecture throws here.
            return Path.Combine(basePath, dotnetPath, GetArchitectureFolder());
        }

        private string GetDotnetBasePath()
        {
            if (!IsExecutingInstalledIx())
            {
                return GetIXSourceFolder();
            }

            // With deep debugging an installed run takes IXROOT from the environment as read, with
            // no fallback when it is unset.
            return IsDebugLevelDeep() ? _environmentWrapper.GetEnvironmentVariable("IXROOT")! : GetIXRoot();
        }

        private string GetArchitectureFolder()
        {
            var architecture = RuntimeInformation.OSArchitecture;
            // Only x64 and Arm64 are mapped; any other architecture, such as x86, throws
            // ArgumentException.
            var archFolder = architecture switch
            {
                Architecture.X64 => "x64",
                Architecture.Arm64 => "arm64",
                _ => throw new ArgumentException(string.Format("Architecture '{0}' not supported.", architecture))
            };

            return archFolder;
        }

        private bool IsExecutingInstalledIx()
        {
            var process = Assembly.GetEntryAssembly();
            var baseDirectory = (process?.Location) ?? AppDomain.CurrentDomain.BaseDirectory;
            // Gives the entry assembly's folder, or, when there is no entry assembly, the app
            // domain base directory without its trailing separator.
            var filePath = Path.GetDirectoryName(baseDirectory);
            var applicationName = AppDomain.CurrentDomain.FriendlyName;
            var path = Path.Combine(filePath!, applicationName);

            // Backslashes become apostrophes so the whole path forms one key segment: folder
            // "C:\IX" and name "Tool" give "...StarterRegistryEntries'C:'IX'Tool".
            var registryQuery = @"HKEY_CLASSES_ROOT\CLSID\CLSID'Software'Norrino'StarterRegistryEntries'" + path.Replace("\\", "'");
            return _environmentWrapper.RegistryExists(registryQuery);
        }

        private bool IsDebugLevelDeep()
        {
            if (!IsExecutingInstalledIx())
            {
                // Outside an installed product, deep debugging means DOTNET_ROOT_x64 is unset or
                // empty.
                return string.IsNullOrEmpty(_environmentWrapper.GetEnvironmentVariable("DOTNET_ROOT_x64"));
            }

            // Installed runs read the flag from DotnetSettings.ini in the root; a missing file
            // means false.
            var dotnetSetting = Path.Combine(GetIXRoot(), "DotnetSettings.ini");
            if (_fileWrapper.Exists(dotnetSetting))
            {
                var content = _fileWrapper.ReadAllText(dotnetSetting);
                return content is not null && content.ContainsIgnoreCase("DEBUGDEEP");
            }

            return false;
        }

        private bool IsNativeDebugRuntimeRequested()
        {
            var ixRoot = _environmentWrapper.GetEnvironmentVariable("IXROOT");
            // Unlike IsDebugLevelDeep, this ignores whether the product is installed; the settings
            // file is looked for under IXROOT when set, otherwise under the root.
            var dotnetSetting = ixRoot is not null
                ? Path.Combine(ixRoot, "DotnetSettings.ini")
                : Path.Combine(GetIXRoot(), "DotnetSettings.ini");

            if (_fileWrapper.Exists(dotnetSetting))
            {
                var content = _fileWrapper.ReadAllText(dotnetSetting);
                return content is not null && content.ContainsIgnoreCase("USENATIVEDEBUGRUNTIME");
            }

            return false;
        }

        private string GetRuntimeBasePath()
        {
            return Path.Combine(GetDotnetBasePath(), "Runtime");
        }
        #endregion

        #region IIxEnvironmentService
        /// <summary>
        /// Explicit implementations, reachable only through IIxEnvironmentService, each forwarding
        /// to its private counterpart.
        /// </summary>
        string IIxEnvironmentService.GetIxDeveloperDirectoryPath()
        {
            return GetIXRoot();
        }

        string IIxEnvironmentService.GetIxRuntimeBasePath()
        {
            return GetRuntimeBasePath();
        }

        string IIxEnvironmentService.GetSourceFolder()
        {
            return GetIXSourceFolder();
        }

        string IIxEnvironmentService.GetUpdateDriversDir()
        {
            return GetUpdateDriversDir();
        }

        string IIxEnvironmentService.GetDotNetSdkPath()
        {
            return GetDotNetSdkPath();
        }

        bool IIxEnvironmentService.IsExecutingInstalledIx()
        {
            return IsExecutingInstalledIx();
        }

        bool IIxEnvironmentService.IsDebugLevelDeep()
        {
            return IsDebugLevelDeep();
        }

        bool IIxEnvironmentService.IsNativeDebugRuntimeRequested()
        {
            return IsNativeDebugRuntimeRequested();
        }
        #endregion
    }
}
