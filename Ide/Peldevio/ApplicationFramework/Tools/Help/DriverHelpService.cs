/*
 * Opens a driver's online documentation in the browser after checking its host, and tells whether
 * a stored user guide was made for a given driver version. GetDriverHelp finds the driver's
 * protocol from a data source container on a thread pool thread and gets the list of driver file
 * URLs for it. If the host of that list is not in a fixed set, the user must allow the request.
 * One GET is then sent, with the remaining entries as files[] query parameters; on 200 the URL is
 * opened, otherwise one retry follows with the third entry changed, and a final failure is shown
 * in a message box and logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Help
{
    /// <summary>
    /// Provides services for generating driver's CHM help
    /// </summary>
    internal sealed partial class DriverHelpService : IDriverHelpService
    {
        #region Constants

        private const string HelpDirectoryName = "Help";

        private const string PanelGroupsFileName = "PanelGroups.xml";

        private const string VersionFileName = "Version.txt";

        private const string ChmExtension = ".chm";

        private const string ZipChmExtension = ".zip.chm";

        #endregion

        #region Private fields

        private readonly IApplicationSettings _applicationSettings;

        private readonly IControllerManagerServiceCF _controllerManager;

        private readonly IDriverHelpGeneratorFactory _driverHelpGeneratorFactory;

        private readonly ILazy<IMessageBoxServiceIde> _messageBox;

        /// <summary>
        /// Hosts are matched by exact string equality against Uri.Host, so a host not written here
        /// word for word, such as another subdomain, brings up the Allow/Deny prompt.
        /// </summary>
        private readonly string[] _trustedHosts = { "www.drivers-docs.example", "www.drivers-docs-host.example", "docs-mirror.example", "docs-archive.example" };

        /// <summary>
        /// Used only to download the driver files.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient()
        {
            Timeout = TimeSpan.FromSeconds(100)
        };

        #endregion

        #region Private static fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(DriverHelpService));

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverHelpService"/> class.
        /// </summary>
        public DriverHelpService()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceLazy<IApplicationSettings>().Value,
                   Core.Api.Service.ServiceContainerCF.GetServiceLazy<IControllerManagerServiceCF>().Value,
                   Core.Api.Service.ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                   new DriverHelpGeneratorFactory())
        {
        }

        public DriverHelpService(IApplicationSettings applicationSettings,
                                 IControllerManagerServiceCF controllerManager,
                                 ILazy<IMessageBoxServiceIde> messageBox,
                                 IDriverHelpGeneratorFactory driverHelpGeneratorFactory = null)
        {
            Assert.IsNotNull(applicationSettings, nameof(applicationSettings));
            Assert.IsNotNull(controllerManager, nameof(controllerManager));
            Assert.IsNotNull(messageBox, nameof(messageBox));
            Assert.IsNotNull(driverHelpGeneratorFactory, nameof(driverHelpGeneratorFactory));

            _applicationSettings = applicationSettings;
            _controllerManager = controllerManager;
            _messageBox = messageBox;
            _driverHelpGeneratorFactory = driverHelpGeneratorFactory;
        }


        #endregion

        #region Private methods

        private string GetVersion(IControllerProtocol driverConfig)
        {
            // Reads the file version resource of the driver's binary named by FileName.
            return FileVersionInfo.GetVersionInfo(driverConfig.FileName).FileVersion;
        }

        private string GetUserGuideVersion(string filePath)
        {
            // Any read failure, such as a missing or locked file, yields an empty string; an empty
            // file yields null from ReadLine.
            try
            {
                using (var readerFile = new StreamReader(filePath))
                {
                    // Only the first line is read, so the version must sit alone on the first line
                    // of the file.
                    return readerFile.ReadLine();
                }
            }
            catch (Exception)
            { return string.Empty; }

        }

        private void CreateVersionFile(string filePath, string version)
        {
            try
            {
                // Overwrites any existing file; failures are only logged, so callers cannot tell
                // whether the file was written.
                File.WriteAllText(filePath, version);
            }
            catch (Exception ex)
            { _log.Error("CreateVersionFile failed.", ex); }
        }

        private string GetDriverFileNameByLicenseLevel(IControllerProtocol driverConfig)
        {
            // MPD drivers are keyed by their file name and GEN2 drivers by their name; Mobile and
            // any other format yield null.
            switch (driverConfig.DriverFormat)
            {
                case DriverFormat.MPD:
                    return driverConfig.FileName;
                case DriverFormat.GEN2:
                    return driverConfig.Name;
                case DriverFormat.Mobile:
                    return null;
            }

            return null;

        }

        private SettingsDictionary GetGeneratePanelSettingsDict(IControllerProtocol driverConfig)
        {
            string driverZipFileName = GetDriverFileNameByLicenseLevel(driverConfig);
            // Example: a file name of Foo.mpd gives AppData\Help\Foo as input folder, Foo.gpz and
            // Foo.zip.chm through Path.ChangeExtension, and AppData\Help\Foo\Help as help output
            // folder.
            string exportedGeneratedDocHelpFilePath = Path.Combine(_applicationSettings.FolderInfo.AppDataFolder, HelpDirectoryName,
                Path.GetFileNameWithoutExtension(driverZipFileName));

            return new SettingsDictionary
            {
                {ConfigurationsKeys.DriverBrandName, driverConfig.BrandName},
                {ConfigurationsKeys.DriverGPZFileName,       Path.ChangeExtension(driverZipFileName, ".gpz")},
                {ConfigurationsKeys.DriverInputFolder,       exportedGeneratedDocHelpFilePath},
                {ConfigurationsKeys.DriverOutputFolder,      @"EXE"},
                {ConfigurationsKeys.DriverHelpCSSPath,       "Source/Styles/styles.css"},
                {ConfigurationsKeys.DriverZipFileName,       Path.ChangeExtension(driverZipFileName, ".zip.chm")},
                {ConfigurationsKeys.DriverHelpOutputFolder,  Path.Combine(exportedGeneratedDocHelpFilePath, HelpDirectoryName)},
            };
        }

        private void GenerateControllerHelp(IDataSourceContainer dataSourceContainer)
        {
            // GEN2 drivers are looked up by their initialization string, every other format by the
            // driver name.
            var driverConfig = (dataSourceContainer.DriverFormat == DriverFormat.GEN2) ? _controllerManager.GetGEN2Controller(dataSourceContainer.DriverInitializationString)
                                                                                       : _controllerManager.GetControllersProtocol(dataSourceContainer.Driver);
            GenerateControllerHelp(driverConfig);
        }

        private void GenerateControllerHelp(IControllerProtocol driverConfig)
        {
            string[] driverFilesList = GetDriverFilesList(driverConfig);

            // The list is joined with no separator and parsed as one URI, so the host checked is
            // the one at the start of the first entry.
            if (!NotifyUserIfSuspiciousHostAcceptance(string.Join("", driverFilesList)))
            {
                return;
            }

            HttpStatusCode status;
            using (new WaitCursor())
            {
                // Running the async method through Task.Run lets .Result block this thread without
                // its continuations needing this thread's context; the wait cursor stays up for
                // the whole download and retry.
                status = Task.Run(() => DownloadAndGenerateControllerHelpAsync(driverFilesList, true)).Result;
            }
            if (status != HttpStatusCode.OK)
            {
                ReportInternetConnectionError(status);
            }
        }

        /// <summary>
        /// Attempts to download and generate Help of a given driver
        /// </summary>
        /// <param name="driversFiles">Array containing the paths of the driver's files that need downloading</param>
        /// <param name="isInitialCall">True iff this is the initial call to this function; Used to handle recursion for driver zip file on request failure</param>
        /// <returns>The result of the download request</returns>
        private async Task<HttpStatusCode> DownloadAndGenerateControllerHelpAsync(string[] driversFiles, bool isInitialCall)
        {
            string driversFilesString = driversFiles.Length > 1
                ? driversFiles[0] + @"?files[]=" + String.Join(@"&files[]=", driversFiles.Skip(1))
                : String.Join(@"?files[]=", driversFiles);
            string driverZipName = driversFiles[driversFiles.Length - 1];
            string driverZipNameWithouExtension = Path.GetFileNameWithoutExtension(driverZipName);

            HttpResponseMessage response = await MakeGetRequestForDownload(driversFilesString);

            if (response.StatusCode == HttpStatusCode.OK)
            {
                // Process.Start with a URL hands it to the system's default handler, normally the
                // browser; the response body is not used.
                Process.Start(driversFilesString); //open page in a browser
            }
            else
            {
                if (!isInitialCall)
                {
                    return response.StatusCode;
                }

                // The retry needs at least three entries; the third one is replaced with the last
                // entry's file name minus its extension, so with three entries "b.zip" becomes
                // "b".
                Assert.IsTrue(driversFiles.Length > 2);
                driversFiles[2] = driverZipNameWithouExtension;

                // The retry passes false, so a second failure returns its status instead of
                // recursing again.
                return await DownloadAndGenerateControllerHelpAsync(driversFiles, false);
            }

            return response.StatusCode;
        }

        private void ReportInternetConnectionError(HttpStatusCode statusCode)
        {
            string msgBoxSecondaryStr;
            // Status 0 is the value MakeGetRequestForDownload sets when the request threw, so it
            // is reported as a connection problem rather than as an HTTP code.
            if ((int)statusCode == 0)
            {
                msgBoxSecondaryStr = Texts.DriverOnlineDocError_BadInternetString;
            }
            else
            {
                // Example: NotFound is shown as "404" together with "NotFound".
                msgBoxSecondaryStr = string.Format(Texts.DriverOnlineDocError_MsgBoxErrorCode, ((int)statusCode).ToString(), statusCode.ToString());
            }

            _messageBox.Value.Show(Texts.DriverOnlineDocError_MsgBoxMainString + "\n" + msgBoxSecondaryStr,
                Texts.DriverOnlineDocError_MsgBoxTitle,
                PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);

            if ((int)statusCode == 0)
            {
                _log.Error("DriverOnlineDocError: No internet connection");
            }
            else
            {
                _log.Error(string.Format("DriverOnlineDocError: {0} {1}", (int)statusCode, statusCode));
            }
        }

        /// <summary>
        /// Downloads the required files for generation of a given driver Help
        /// </summary>
        /// <param name="driversFilesString">The combination of driver files names in a combined string, to be used in the GET request</param>
        /// <returns>The response message</returns>
        private async Task<HttpResponseMessage> MakeGetRequestForDownload(string driversFilesString)
        {
            // A new HttpResponseMessage carries status 200 OK by default, so each catch sets 0 to
            // keep a failed request from reading as success.
            HttpResponseMessage response = new HttpResponseMessage();
            try
            {
                // Non-success HTTP statuses do not throw here; they come back in the response and
                // are handled by the caller.
                response = await _httpClient.GetAsync(driversFilesString);
            }
            catch (HttpRequestException)
            {
                response.StatusCode = 0;
            }
            catch (TaskCanceledException)
            {
                response.StatusCode = 0;
            }
            return response;
        }

        /// <summary>
        /// Checks whether the file hosts associated with a given message parameter are known to the app.
        /// If some host is not known, notify the user and request confirmation to proceed with the requested action.
        /// </summary>
        /// <param name="message">Message containing hosts to examine</param>
        /// <returns>True iff user confirmed to proceed with the requested action</returns>
        private bool NotifyUserIfSuspiciousHostAcceptance(string message)
        {
            string host;
            host = new Uri(message).Host;

            if (!_trustedHosts.Contains(host))
            {
                string msgBoxSecondaryStr = String.Format(Texts.DriverOnlineDocWarning_UntrustedHostString, host) + "\n" +
                                            Texts.DriverOnlineDocWarning_FetchDocString;

                // Any answer other than Allow, including closing the box, cancels the download.
                if (_messageBox.Value.Show(msgBoxSecondaryStr,
                        Texts.DriverOnlineDocWarning_UntrustedHostMsgBoxTitle,
                        PeldevioMessageBoxButtons.AllowDeny, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.Allow) != PeldevioDialogResult.Allow)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region IDriverHelpService Members

        /// <summary>
        /// Generate driver help task
        /// </summary>
        async Task IDriverHelpService.GetDriverHelp(IDataSourceContainer dataSourceContainer)
        {
            Assert.IsNotNull(dataSourceContainer, nameof(dataSourceContainer));
            // The whole flow, including its message boxes and the blocking wait, runs on a thread
            // pool thread so the caller is not held up.
            await Task.Run(() => GenerateControllerHelp(dataSourceContainer));
        }

        /// <summary>
        /// Check if we need to download new controller help when
        /// opening Help in fullsize mode.
        /// </summary>
        bool IDriverHelpService.IsNewDriverHelpVersion(string driverUserGuidePath, string driverVersion)
        {
            string currentVersion = null;

            try
            {
                // A missing guide or an empty driver version means there is nothing to compare, so
                // no new download is signalled.
                if (!File.Exists(driverUserGuidePath))
                {
                    return false;
                }

                if (string.IsNullOrEmpty(driverVersion))
                {
                    return false;
                }

                currentVersion = GetUserGuideVersion(driverUserGuidePath);

                var oldVersion = new Version(driverVersion.Replace(".BETA", ".0"));
                var newVersion = new Version(currentVersion.Replace(".BETA", ".0"));

                // True when the guide was made for another driver version; a missing file, an empty
                // version or an unparsable one gives false.
                return oldVersion.CompareTo(newVersion) != 0;
            }
            catch (Exception)
            {
                // Also catches a null first line from an empty guide file and a version with fewer
                // than two or more than four parts.
                return false;
            }
        }
        #endregion
    }
}
