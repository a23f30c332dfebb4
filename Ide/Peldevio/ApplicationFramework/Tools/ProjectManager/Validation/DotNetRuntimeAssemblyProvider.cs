/*
 * Lists DLL paths from the installed .NET runtime and ASP.NET Core shared frameworks, which serve
 * as the second reference set for the assembly version check. The install folder is read from the
 * 64-bit registry view. In each framework, the newest version folder whose major version equals
 * the required SDK's major version is used. The combined list keeps one path per file name.
 */
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    internal class DotNetRuntimeAssemblyProvider : IDotNetRuntimeAssemblyProvider
    {
        public IReadOnlyCollection<string> GetAssemblies()
        {
            string installDir = GetDotnetCoreInstallationLocation();

            var frameworkFilesInfo = GetFilesInfoInDirectory(installDir, "Microsoft.NETCore.App");
            var webAssembliesFilesInfo = GetFilesInfoInDirectory(installDir, "Microsoft.AspNetCore.App");

            // Core runtime files come first in the sequence, and duplicates are then removed by
            // file name using the same comparison the validator uses to pair files.
            var assemblies = frameworkFilesInfo
                .Concat(webAssembliesFilesInfo)
                .Select(file => file.FullName)
                .Distinct(AssemblyUtility.HasSameFileName, AssemblyUtility.GetFileNameHashCode)
                .ToArray();
            return assemblies;
        }

        private static IReadOnlyCollection<FileInfo> GetFilesInfoInDirectory(string dotnetCoreInstallLocation, string netAssemblyName)
        {
            Version targetDotNetFramework = DotNetSdkConfig.RequiredNetSdkVersion.ToVersion();

            var frameworkBaseDirectory = new DirectoryInfo(Path.Combine(dotnetCoreInstallLocation, "shared", netAssemblyName));
            // A framework that is not installed simply contributes no files.
            if (!frameworkBaseDirectory.Exists)
            {
                return Array.Empty<FileInfo>();
            }

            // Among the installed version folders, only those with the required major version are
            // considered, and the highest of them is chosen.
            var latestVersion = frameworkBaseDirectory
                .GetDirectories()
                .Select(d => d.Name.ToVersion())
                .Where(v => v.Major == targetDotNetFramework.Major)
                .Max();
            // Max on an empty sequence of versions yields null, which happens when no folder has
            // the required major version.
            if (latestVersion is null)
            {
                return Array.Empty<FileInfo>();
            }

            var frameworkDirectory = new DirectoryInfo(Path.Combine(frameworkBaseDirectory.FullName, latestVersion.ToString()));
            // Subfolders are searched too.
            return frameworkDirectory.GetFiles("*.dll", SearchOption.AllDirectories);
        }

        private static string GetDotnetCoreInstallationLocation()
        {
            string location = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                            .OpenSubKey("SOFTWARE\\dotnet\\Setup\\InstalledVersions\\x64\\sdk")?
                            .GetValue("InstallLocation")?
                            .ToString();

            // A missing registry key or value yields an empty string.
            return location ?? string.Empty;
        }
    }
}
