namespace Peldevio.ApplicationFramework.Tools.Build.OutputGeneration
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using global::Core.Utilities.Assertion;
    using Core.Api.Application;
    using Core.Api.DI;
    using Core.Api.Utilities;
    using Core.Api.Platform;
    using Core.Api.ProjectOutput;
    using Core.Api.ProjectTarget;
    using Core.Api.Tools;
    using Core.Controls.Api.Mappings;
    using Peldevio.ApplicationFramework.Common.Tools;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Settings;
    using log4net;

    /// <summary>
    /// Implementation of <see cref="IFileLocationService"/>. For more information about the functionality
    /// please see comments in the interface declaration.
    /// </summary>
    [PeldevioTool]
    [DependentUpon(new Type[] { typeof(FileSettingsDTTool) })]
    [Export(typeof(IFileLocationService))]
    internal sealed class FileLocationToolIde : ToolBaseIde, IFileLocationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FileLocationToolIde));

        private const string ribbonWinCE6 = @"Windows CE6";

        private const string ribbonWinCE8 = @"Windows CE8";

        private const string ribbonCE6 = @"ce6";

        private const string ribbonCE8 = @"ce8";

        private readonly ILazy<ICoreApplication> coreApplication;

        private readonly ILazy<IFileSettingsService> fileSettingsService;

        private readonly ILazy<ITargetService> targetService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLocationToolIde"/> class.
        /// <remarks>
        /// If you remove this constructor mark tool as transient.
        /// </remarks>
        /// </summary>
        public FileLocationToolIde()
            : this(
            GetServiceLazy<ICoreApplication>(),
            GetServiceLazy<IFileSettingsService>(),
            GetServiceLazy<ITargetService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileLocationToolIde"/> class.
        /// </summary>
        /// <param name="coreApplicationLazy">The <see cref="ICoreApplication"/> service instance.</param>
        /// <param name="fileSettingsServiceLazy">The <see cref="IFileSettingsService"/> instance.</param>
        /// <param name="targetServiceLazy">The <see cref="ITargetService"/> instance.</param>
        internal FileLocationToolIde(
            ILazy<ICoreApplication> coreApplicationLazy,
            ILazy<IFileSettingsService> fileSettingsServiceLazy,
            ILazy<ITargetService> targetServiceLazy)
        {
            Assert.IsNotNull(coreApplicationLazy, nameof(coreApplicationLazy));
            Assert.IsNotNull(fileSettingsServiceLazy, nameof(targetServiceLazy));
            Assert.IsNotNull(targetServiceLazy, nameof(targetServiceLazy));

            coreApplication = coreApplicationLazy;
            fileSettingsService = fileSettingsServiceLazy;
            targetService = targetServiceLazy;
        }

        /// <summary>
        /// Registers the specified service.
        /// </summary>
        protected override void RegisterServices()
        {
            RegisterService<IFileLocationService>(this);
        }

        [DebuggerStepThrough]
        string IFileLocationService.GetFilePath(string filePath)
        {
            return GetFilePath(filePath);
        }

        [DebuggerStepThrough]
        string IFileLocationService.GetFilePath(string filePath, TargetPlatform target, TargetPlatformVersion platformVersion, Core.Api.DI.PlatformFactory.CpuArchitecture cpuArchitecture)
        {
            return GetFilePath(filePath, target, platformVersion, cpuArchitecture);
        }

        [DebuggerStepThrough]
        string IFileLocationService.GetDriverFilePath(string filePath)
        {
            return GetDriverFilePath(filePath);
        }

        [DebuggerStepThrough]
        string[] IFileLocationService.GetReferencedFilePaths(Type toolType)
        {
            return GetReferencedFilePaths(toolType);
        }

        /// <summary>
        /// Determines full path of a file for the current target.
        /// </summary>
        /// <param name="filePath">Path of the file.</param>
        /// <returns>
        /// The full path of the file, or an empty string if it was not found.
        /// </returns>
        private string GetFilePath(string filePath)
        {
            // get file path for current target
            TargetPlatform target = targetService.Value.CurrentTarget.Id;
            Core.Api.DI.PlatformFactory.CpuArchitecture cpuArchitecture =
                targetService.Value.CurrentTargetInfo.TerminalDescription
                    .CpuArchitecture;
            TargetPlatformVersion platformVersion =
                targetService.Value.CurrentTargetInfo
                    .TerminalDescription
                    .PlatformVersion;

            return GetFilePath(
                filePath,
                target,
                platformVersion,
                cpuArchitecture);
        }

        /// <summary>
        /// Determines full path of a file.
        /// </summary>
        /// <param name="filePath">Path of the file.</param>
        /// <param name="target">The target.</param>
        /// <param name="platformVersion">Target Platform version.</param>
        /// <param name="cpuArchitecture">Cpu Architecture.</param>
        /// <returns>Returns a path if the file is found in one of the following locations, in this order:
        /// 1) The CPU architecture folder of the platform folder (only for a known target).
        /// 2) The platform folder (only for a known target).
        /// 3) The startup folder.
        /// 4) The AppData directory.
        /// 5) The generated folder.
        /// Otherwise an empty string is returned.
        /// </returns>
        private string GetFilePath(string filePath, TargetPlatform target, TargetPlatformVersion platformVersion, Core.Api.DI.PlatformFactory.CpuArchitecture cpuArchitecture)
        {
            string startupPath = coreApplication.Value.StartupPath;

            string platformFileName;

            // Platform folders are searched only for a known target; an Unknown target starts at
            // the startup folder.
            if (target != TargetPlatform.Unknown)
            {
                // CE6 devices keep their files under "Processor" and every other version under
                // "GenericServices"; for example an ARM CE6 lookup of "a.dll" tries
                // Processor\ARM\a.dll first, then Processor\a.dll.
                string driverFolder = Path.Combine(
                     startupPath,
                     platformVersion == TargetPlatformVersion.CE6 ? "Processor" : "GenericServices");

                 platformFileName =
                    Path.Combine(driverFolder, cpuArchitecture.ToString(), filePath);
                if (File.Exists(platformFileName))
                {
                    return platformFileName;
                }

                // Check for CF files. CF files don't have CPU arch, so search in platform folder.
                string platformFileNameFilePath= Path.Combine(driverFolder, filePath);

                if (File.Exists(platformFileNameFilePath))
                {
                        return platformFileNameFilePath;
                }
            }

            // If no file is found, let us check the startup folder.
            string productToolsFileName = Path.Combine(startupPath, filePath);

            if (File.Exists(productToolsFileName))
            {
                return productToolsFileName;
            }

            // check in AppData directories.
            string appDataFileName = GetAppDataFile(filePath);
            // GetAppDataFile returns an empty string when nothing matches, so an empty result
            // falls through to the generated folder.
            if (!string.IsNullOrEmpty(appDataFileName))
            {
                return appDataFileName;
            }

            // check in generated folder
            string generatedFilename = Path.Combine(startupPath, "ide_driver_generated", filePath);
            if (File.Exists(generatedFilename))
            {
                return generatedFilename;
            }

            // Every location has been tried; callers receive an empty string rather than an
            // exception, so they must check for it.
            Log.WarnFormat("File '{0}' in target {1}, {2}, {3} is missing.", filePath, target, platformVersion, cpuArchitecture);
            return string.Empty;
        }

        /// <summary>
        /// Returns full path of a file that resides in the file settings.
        /// </summary>
        /// <param name="filePath">Path of the file.</param>
        /// <returns>Path of the file if found else empty string.</returns>
        private string GetAppDataFile(string filePath)
        {
            // When several AppData files match, only the first one returned by the settings
            // service is used.
            var file = fileSettingsService.Value.GetAppDataFiles(filePath).FirstOrDefault();
            if (file is null)
            {
                return string.Empty;
            }

            return file.FullName;
        }

        private string GetDriverFilePath(string filePath)
        {
            TargetPlatform target = targetService.Value.CurrentTarget.Id;
            Core.Api.DI.PlatformFactory.CpuArchitecture cpuArchitecture = targetService.Value.CurrentTargetInfo.TerminalDescription.CpuArchitecture;
            TargetPlatformVersion platformVersion = targetService.Value.CurrentTargetInfo.TerminalDescription.PlatformVersion;

            // Any version other than CE8 is given the CE6 folder name.
            string folder = platformVersion == TargetPlatformVersion.CE8 ? ribbonWinCE8 : ribbonWinCE6;

            // For an Unknown target the name comes back exactly as given, with no platform suffix.
            if (target == TargetPlatform.Unknown)
            {
                return filePath;
            }

            // x64 always receives the "ce6" suffix whatever the platform version: "dir\drv.dll"
            // becomes "dir\drvce6.dll".
            if (cpuArchitecture == Core.Api.DI.PlatformFactory.CpuArchitecture.x64)
            {
                return Path.Combine(
                           Path.GetDirectoryName(filePath),
                           string.Format("{0}" + ribbonCE6 + "{1}", Path.GetFileNameWithoutExtension(filePath), Path.GetExtension(filePath)));
            }

            // Non-x64 names are placed in the ribbon folder and, on CE8 only, get a "ce8" suffix, e.g.
            // "drv.dll" becomes "Windows CE8\drvce8.dll" on CE8 and "Windows CE6\drv.dll" otherwise.
            var ce8Folder = platformVersion == TargetPlatformVersion.CE8 ? ribbonCE8 : string.Empty;

            return Path.Combine(
                Path.GetDirectoryName(filePath),
                folder,
                string.Format("{0}{2}{1}", Path.GetFileNameWithoutExtension(filePath), Path.GetExtension(filePath), ce8Folder));
        }

        private string[] GetReferencedFilePaths(Type toolType)
        {
            var referencedPaths = new List<string>();
            // For an Unknown target no paths are collected, so the result is an empty array.
            if (targetService.Value.CurrentTarget.Id != TargetPlatform.Unknown)
            {
                AddReferencedFilePaths(toolType, referencedPaths);
                if (Attribute.IsDefined(toolType, typeof(MappedCFTypeAttribute)))
                {
                    //// Referred CF Types needs only the file and need not be changed for each supported platform.
                    var mappedType = Attribute.GetCustomAttribute(toolType, typeof(MappedCFTypeAttribute)) as MappedCFTypeAttribute;
                    AddReferencedFilePaths(mappedType.MappedCFType, referencedPaths);
                }
            }

            // Each name is resolved for the current target; a file that cannot be found shows up
            // as an empty string in the array, not as a missing entry.
            return referencedPaths.Select(GetFilePath).ToArray();
        }

        private void AddReferencedFilePaths(Type toolType, List<string> referencedPaths)
        {
            // Inherited CopyToOutput attributes count as well, so base class files are included
            // too.
            if (!Attribute.IsDefined(toolType, typeof(CopyToOutputAttribute), inherit: true))
            {
                return;
            }

            var attributes = Attribute.GetCustomAttributes(
                toolType,
                typeof(CopyToOutputAttribute),
                inherit: true);
            for (int index = 0; index < attributes.Length; index++)
            {
                var attribute = attributes[index] as CopyToOutputAttribute;
                // Duplicate names are not removed, so the same file can appear more than once.
                referencedPaths.Add(attribute.FileName);
            }
        }
    }
}
