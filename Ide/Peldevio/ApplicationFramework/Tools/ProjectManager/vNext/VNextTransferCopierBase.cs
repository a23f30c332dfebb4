/*
 * Builds the JSON arguments file a transfer client reads, from the currently open project. The
 * file holds one empty target entry, the project's userland package path, a file list derived from
 * the LocationKey values and a fixed UI configuration of fetch options with their search patterns.
 * A derived class must assign m_ProjectManager before calling CreateTransferArgsFile, because the
 * package name is taken from its project. The result is serialized with indentation and written as
 * argsFile.json into the folder passed in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Utilities;
using Newtonsoft.Json;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext
{
    public abstract class VNextTransferCopierBase
    {
        private const string fileExtension = ".db";

        /// <summary>
        /// The logger is keyed to VNextTransferClientCopier, so messages from every derived class
        /// appear under that logger name.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(VNextTransferClientCopier));

        private readonly FileHelper _fileHelper = new FileHelper();

        /// <summary>
        /// Read through Value while the args file is built, so it must be set before
        /// CreateTransferArgsFile is called.
        /// </summary>
        protected ILazy<IProjectManager> m_ProjectManager;

        protected void CreateTransferArgsFile(string x3TransferClientFolderPath, bool selfSigned = false,
            bool overwriteFiles = false)
        {
            var targets = new List<TargetInfo>
            {
                // leave this empty because we will fill it from client web UI, left as an empty object for web UI to
                // see the structure of the definition.
                new TargetInfo()
            };

            // The ".." prefix makes the package path relative to the parent of the transfer client
            // folder, giving "..\" followed by the package file name.
            var appPackage = Path.Combine("..", ApplicationConstants.Binaries.GetUserlandPackageFile(m_ProjectManager.Value.Project.Name));
            var argsFile = new ArgsFile
            {
                SaveTo = "",
                OverwriteFiles = overwriteFiles,
                UIConfiguration = CreateUIConfiguration(),
                Files = CreateFilesValues().ToArray(),
                AppPackages = new[] {appPackage},
                Targets = targets,
                Mode = "Targets",
                AcceptSelfSigned = selfSigned,
            };

            var json = JsonConvert.SerializeObject(argsFile, Formatting.Indented);

            // The file name is fixed, and the log line reports only that name, not the full folder
            // path.
            _fileHelper.WriteAllText(Path.Combine(x3TransferClientFolderPath, "argsFile.json"), json);

            _log.InfoFormat("Transfer client args file {0} has been created", "argsFile.json");
        }

        private IEnumerable<string> CreateFilesValues()
        {
            // DATABASES and APPROOT are left out, so every other LocationKey value goes through
            // ConvertLocationKey into the Files list.
            var exceptKeys = new HashSet<LocationKey> { LocationKey.DATABASES, LocationKey.APPROOT };
            return Enum.GetValues(typeof(LocationKey))
                .Cast<LocationKey>()
                .Except(exceptKeys)
                .Select(ConvertLocationKey);
        }

        private string ConvertLocationKey(LocationKey locationKey)
        {
            return ConvertLocationKey(locationKey.ToString());
        }

        /// <summary>
        /// Maps by member name, e.g. "JPG" becomes "JPG\Media" and "OPENFOLDER" becomes
        /// "OPENFOLDER@[Device IP]\VPU\Images"; any name without a case is returned unchanged.
        /// </summary>
        private string ConvertLocationKey(string location)
        {
            const string mediaPath = @"\Media";
            string deviceAddress = @"[Device IP]";
            string imagesPath = @"\Images";
            
            // Cases use nameof, so they keep matching the enum members if a member is renamed.
            switch (location)
            {
                case nameof(LocationKey.APPROOT):
                    return location + mediaPath;
                case nameof(LocationKey.DATABASES):
                    return location + fileExtension;
                case nameof(LocationKey.JPG):
                    return location + mediaPath;
                case nameof(LocationKey.OPENFOLDER):
                    return location + "@" + deviceAddress + @"\VPU" + imagesPath;
                default:
                    return location;
            }
        }

        private UIConfiguration CreateUIConfiguration()
        {
            // Appended directly after a location key, so every pipe-separated segment must start
            // with a backslash, e.g. "JPG\Ignition.png|\Startup.bmp|...".
            const string jpgFiles = @"\Ignition.png|\Startup.bmp|\Device_Selection.png|\splash.bmp";
            string exeFiles = @"*.exe";
            string dllFiles = @"*.dll";
            string datasetFiles = @"*.Dataset_1.ads";

            var uiConfiguration = new UIConfiguration {ScreenTitle = string.Empty};

            uiConfiguration.Options = new List<Option>
            {
                new Option
                {
                    DisplayName = "HMI and Misc",
                    ConditionalFetch = LocationKey.JPG + @" ? NOT %*[TransferClientStatus] MATCH \" +
                                       @".VPU-Local\VPUDevice.exe;Licensing?",
                    Conditions = new List<Condition>
                    {
                        new Condition
                        {
                            // Each condition pairs a location with exe, dll and dataset patterns
                            // under that same key, e.g. "APPROOT\*.exe".
                            Location = LocationKey.APPROOT.ToString(),
                            SearchPath = new List<string>
                            {
                                LocationKey.APPROOT + @"\" + exeFiles,
                                LocationKey.APPROOT + @"\" + dllFiles,
                                LocationKey.APPROOT + @"\" + datasetFiles
                            }
                        },
                        new Condition
                        {
                            Location = LocationKey.JPG.ToString(),
                            SearchPath = new List<string>
                            {
                                LocationKey.JPG + @"\" + exeFiles,
                                LocationKey.JPG + @"\" + dllFiles,
                                LocationKey.JPG + @"\" + datasetFiles
                            }
                        }
                    }
                },
                new Option
                {
                    DisplayName = "JPGs",
                    SearchPath = new List<string> {LocationKey.JPG + jpgFiles}
                },
                new Option
                {
                    DisplayName = "WEBROOT",
                    SearchPath = new List<string> {LocationKey.WEBROOT + jpgFiles}
                },
                new Option
                {
                    DisplayName = "OpenFolder",
                    SearchPath = new List<string>
                    {
                        LocationKey.OPENFOLDER + @"\WEBSERVICES\GraphicsSupport\WEBROOT\WindRiver"
                    }
                }
            };
            // The WEBROOT option reuses the JPG file list, so the two options search for the same
            // four file names under different roots.
            return uiConfiguration;
        }
    }
}
