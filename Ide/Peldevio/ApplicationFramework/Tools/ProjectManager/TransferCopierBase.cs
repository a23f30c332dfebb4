/*
 * Builds the arguments file that drives an external transfer client and writes it as indented JSON
 * into the client's folder. CreateTransferArgsFile assembles one package path, one default target,
 * a list of location fetch specifications and a set of UI options, then serializes them. The fetch
 * list comes from ApplyLocationKeyBlackList through FileFetchBuilder, and the options come from
 * CreateUserInterfaceConfiguration. Derived classes must set m_ProjectManager before calling,
 * since the package path is built from the current project's name.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Common.Constants;
    using Common.Utilities;
    using Core.Api.Utilities;
    using Interfaces;
    using log4net;
    using Newtonsoft.Json;
    using Peldevio.ApplicationFramework.Tools.TransferClient;
    using TargetInfo = vNext.TransferCLI.Target;

    public abstract class TransferCopierBase
    {
        private const string DbExtension = ".db";
        private static readonly ILog log = LogManager.GetLogger(typeof(TransferClientCopier));
        private readonly FileHelper fileHelper = new FileHelper();
        /// <summary>
        /// Set by derived classes; it is read only while the args file is built.
        /// </summary>
        protected ILazy<IProjectManager> m_ProjectManager;

        protected void CreateTransferArgsFile(string x3TransferClientFolderPath, bool selfSigned = false, bool overwriteFiles = false)
        {
            // The package path is rooted at the working area and named after the current project,
            // so a project must be loaded.
            string transferArgsPath = Path.Combine(HostingEnvironment.RootOfWorkingArea, ApplicationConstants.Binaries.GetUserlandPackageFile(m_ProjectManager.Value.Project.Name));

            // A single target with default settings is passed.
            List<TargetInfo> targetInfos = new List<TargetInfo> { new TargetInfo() };

            // selfSigned and overwriteFiles pass straight through from the caller, and SaveTo is
            // left empty.
            var argsFile = new ArgsFile
            {
                AppPackages = new[] { transferArgsPath },
                Targets = targetInfos,
                SaveTo = string.Empty,
                Mode = Constants.Transfer,
                AcceptSelfSigned = selfSigned,
                Files = ApplyLocationKeyBlackList().ToArray(),
                OverwriteFiles = overwriteFiles,
                UIConfiguration = CreateUserInterfaceConfiguration()
            };

            // Everything is built and serialized before the write, so an exception while
            // assembling the arguments means no file is written.
            string settings = JsonConvert.SerializeObject(argsFile, Formatting.Indented);
            log.InfoFormat(Messages.StartingCopyProcess, Constants.ArgsFile);
            this.fileHelper.WriteAllText(Path.Combine(x3TransferClientFolderPath, Constants.ArgsFile), settings);
        }

        private IEnumerable<string> ApplyLocationKeyBlackList()
        {
            // These two keys are left out of the fetch list, and every other LocationKey value
            // gets a specification in enum order.
            var blackList = new HashSet<LocationKey>
            {
                LocationKey.X2Databases,
                LocationKey.ClientBinaries,
            };

            return Enum.GetValues(typeof(LocationKey)).Cast<LocationKey>().Except(blackList).Select(CreateExcludeLocationFileFetch);
        }

        private string CreateExcludeLocationFileFetch(LocationKey locationKey)
        {
            return FileFetchBuilder(locationKey.ToString());
        }

        private string FileFetchBuilder(string locationKey)
        {
            // The globs are relative to the location root, and ** recurses through subfolders.
            var dbPath = $"./**/*{DbExtension}";
            var settingsOverridePath = "./**/Data/Settings/*.config";

            string outputFetchBuilder = locationKey switch
            {
                Constants.DataSettingsConfigurationFileLocation => $"{locationKey}:./**/Data/Settings/{Constants.SettingsOverrideDatabaseConfigFile}",
                Constants.SettingsConfigurationFileLocation => $"{locationKey}:{settingsOverridePath}",
                Constants.ProjectConfigurationFileLocation => $"{locationKey}:./**/Data/Settings/{Constants.SettingsOverrideDatabaseConfigFile}",
                Constants.X2DatabasesFileLocation => $"{locationKey}:{dbPath};{settingsOverridePath}",
                _ => locationKey
            };

            return outputFetchBuilder;
        }

        private UIConfiguration CreateUserInterfaceConfiguration()
        {
            // The screen title is left empty.
            var uiConfig = new UIConfiguration { ScreenTitle = string.Empty };

            var x3PathExecutable = ProjectConstants.X3ClientExeName;
            var x3TransferViewModelExecutable = Constants.X3TransferViewModelDll;
            var x3TransferClientExecutable = Constants.X3TransferClientExe;

            uiConfig.Options = new List<Option>
            {
                new()
                {
                    // The copy-all option fetches the project root through ProjectConfiguration.
                    // It carries two conditions, one for ClientBinaries and one for
                    // ProjectConfiguration, and each lists the same three executables.
                    DisplayName = Constants.CopyAll,
                    ConditionalFetch =
                        LocationKey.ProjectConfiguration
                        + $"://{nameof(LocationKey.ProjectRoot)}",
                    Conditions =
                        new List<Condition>
                        {
                            new()
                            {
                                Location = LocationKey.ClientBinaries.ToString(),
                                SearchPath = new List<string>
                                {
                                    LocationKey.ClientBinaries.ToString() + $"://{x3PathExecutable}",
                                    LocationKey.ClientBinaries.ToString() +
                                    $"://{x3TransferViewModelExecutable}",
                                    LocationKey.ClientBinaries.ToString() +
                                    $"://{x3TransferClientExecutable}"
                                }
                            },
                            new()
                            {
                                Location = LocationKey.ProjectConfiguration.ToString(),
                                SearchPath = new List<string>
                                {
                                    LocationKey.ProjectConfiguration.ToString() +
                                    $"://{x3PathExecutable}",
                                    LocationKey.ProjectConfiguration.ToString() +
                                    $"://{x3TransferViewModelExecutable}",
                                    LocationKey.ProjectConfiguration.ToString() +
                                    $"://{x3TransferClientExecutable}"
                                }
                            }
                        }
                },
                new()
                {
                    DisplayName = Constants.RunWithout,
                    SearchPath =
                        new List<string>
                        {
                            LocationKey.ProjectConfiguration
                            + "://" +
                            Constants.RunBatFile
                        }
                },
                new()
                {
                    DisplayName = Constants.RunWith,
                    SearchPath =
                        new List<string>
                        {
                            LocationKey.Scripts
                            + "://" +
                            Constants.RunBatFile
                        }
                },
                new()
                {
                    DisplayName = Constants.UpdateSettings,
                    SearchPath =
                        new List<string>
                        {
                            LocationKey.TransferClient
                            + "://"
                            + Constants
                                .DataSourceSettingsExe
                        }
                }
            };

            return uiConfig;
        }

        // The target subfolder the transfer client CLI is copied to; no code shows its name.
        protected const string TransferFolder = "TransferFolder";
    }
}
