/*
 * Keeps per-driver third-party license files in a local license folder and opens them on request.
 * For a data source it resolves the driver's controller protocol, asks the path service for the
 * license root, the full license path and a per-driver subfolder, and compares the protocol
 * version with a version file kept in that subfolder. When they differ, GEN2 drivers take their
 * license from an unpacked cabinet file, while other drivers copy a license file lying beside the
 * protocol file; a successful copy then rewrites the version file. The path fields and the
 * protocol are shared instance state that later helpers read, so they must be set first. A
 * separate entry merges every license file from the update-drivers directory into one file and
 * opens it.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions;
using Core.Utilities.Assertion;
using Core.Api.Utilities;
using Core.Api.Service;
using log4net;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Tools.Cabinet;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.DriverLicense
{
   public class DriverLicenseService : IDriverLicenseServiceIde
   {
      private static readonly ILog s_logger = LogManager.GetLogger(typeof(DriverLicenseService));

      private readonly ICabinetHandler m_cabinetHandler;
      private readonly ILazy<IDriverLicensePathServiceCF> m_driverLicensePathServiceCF;
      private readonly ILazy<IMessageBoxServiceIde> m_messageBoxServiceIde;
      private readonly ILazy<IIxEnvironmentService> m_environmentService;
      private readonly ILazy<IControllerManagerServiceCF> m_controllerManager;
      private readonly ILazy<IBrandService> m_brandService;

      /// <summary>
      /// Root license directory, filled by BuildLicenseFolderStructure or
      /// CreateAndDisplayImportModuleLicensesFile and read by the folder helpers.
      /// </summary>
      private string m_licenseFolderPath;

      /// <summary>
      /// Destination of the driver's license copy; DisplayLicenseFile also sets it before any other
      /// work.
      /// </summary>
      private string m_licenseFullPath;

      /// <summary>
      /// Protocol for the current data source; callers return before reading its members when the
      /// controller manager yields null.
      /// </summary>
      private IControllerProtocol m_driverProtocol;

      /// <summary>
      /// Per-driver subfolder under the root that holds the version file.
      /// </summary>
      private string m_licenseDirPartial;

      /// <summary>
      /// Search pattern used to collect license files from the update-drivers directory.
      /// </summary>
      private readonly string m_licenseFileFilter = Texts.LthAllLicenseFilesfilter;

      private readonly string m_allLicensesDestFileName = Texts.DriverLicenseFileName;

      private readonly string m_licenseDirVersionFile = Texts.LicenseVersionFile;

      public DriverLicenseService()
         : this(ServiceContainerCF.GetServiceLazy<IControllerManagerServiceCF>(), ServiceContainerCF.GetServiceLazy<IDriverLicensePathServiceCF>(), ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), ServiceContainerCF.GetServiceLazy<IIxEnvironmentService>(), ServiceContainerCF.GetServiceLazy<IBrandService>())
      {
      }

      /// <summary>
      /// Every injected lazy is asserted non-null, but the cabinet handler is created here directly
      /// rather than injected.
      /// </summary>
      public DriverLicenseService(ILazy<IControllerManagerServiceCF> controllerManager, ILazy<IDriverLicensePathServiceCF> driverLicensePathServiceCF, ILazy<IMessageBoxServiceIde> messageBoxServiceIde, ILazy<IIxEnvironmentService> environmentService, ILazy<IBrandService> brandService)
      {
         Assert.IsNotNull(controllerManager, Texts.ArgumentNullExceptionFormat);
         m_cabinetHandler = new CabinetHandler();
         m_driverLicensePathServiceCF = driverLicensePathServiceCF;
         Assert.IsNotNull(driverLicensePathServiceCF, Texts.ArgumentNullExceptionFormat);
         m_messageBoxServiceIde = messageBoxServiceIde;
         Assert.IsNotNull(messageBoxServiceIde, Texts.ArgumentNullExceptionFormat);
         m_environmentService = environmentService;
         Assert.IsNotNull(environmentService, Texts.ArgumentNullExceptionFormat);
         m_controllerManager = controllerManager;
         Assert.IsNotNull(brandService, Texts.ArgumentNullExceptionFormat);
         m_brandService = brandService;
      }

      /// <summary>
      /// GEN2 drivers are looked up by their initialization string; every other format is looked up
      /// by driver name.
      /// </summary>
      private IControllerProtocol GetDriverControllerProtocol(IDataSourceContainer driver)
      {
         if (driver.DriverFormat != DriverFormat.GEN2)
         {
            return m_controllerManager.Value.GetControllersProtocol(driver.Driver);
         }
         return m_controllerManager.Value.GetGEN2Controller(driver.DriverInitializationString);
      }

      private void MakeLicenseFolderExist()
      {
         if (Directory.Exists(m_licenseFolderPath) == false)
         {
            Directory.CreateDirectory(m_licenseFolderPath);
         }
      }

      private void MakeLicenseDriverFolderExist()
      {
         string licenseDriverDir = Path.Combine(m_licenseFolderPath, m_licenseDirPartial);
         if (Directory.Exists(licenseDriverDir) == false)
         {
            Directory.CreateDirectory(licenseDriverDir);
         }
      }

      /// <summary>
      /// Treats the license as current only when both versions parse and are exactly equal, so any
      /// doubt leads to an update; for example, "2_1_0" and "2_1_0" both become 2.1.0 and match,
      /// whereas "2_1" against "2_1_0" gives Version(2,1) versus Version(2,1,0), which CompareTo
      /// ranks as different because an undefined build part counts as -1.
      /// </summary>
      private bool IsLicenseUpToDate()
      {
         string licenseDir = Path.Combine(m_licenseFolderPath, Path.Combine(m_licenseDirPartial, this.m_licenseDirVersionFile));
         if (File.Exists(licenseDir) == false)
         {
            return false;
         }
         string version = ReadVersionFromFile(licenseDir);
         if (string.IsNullOrEmpty(version))
         {
            return false;
         }
         // A null protocol version or a non-numeric part throws here and is caught, returning
         // false.
         try
         {
            var fileVersion = new Version(m_driverProtocol.Version.Replace("_", "."));
            var licenseVersion = new Version(version.Replace("_", "."));
            return fileVersion.CompareTo(licenseVersion) == 0;
         }
         catch (Exception)
         {
            return false;
         }
      }

      /// <summary>
      /// Reads only the first line; I/O errors, including a missing file, are logged and give an
      /// empty string, which IsLicenseUpToDate treats as out of date.
      /// </summary>
      private string ReadVersionFromFile(string levelFile)
      {
         try
         {
            using (var reader = new StreamReader(levelFile))
            {
               return reader.ReadLine();
            }
         }
         catch (IOException ex)
         {
            DriverLicenseService.s_logger.Warn(Texts.DriverLicense_LicenseVersionReadException, ex);
            return string.Empty;
         }
      }

      /// <summary>
      /// Overwrites any existing version file; failures are logged and swallowed, so the next
      /// version check fails and the update is attempted again.
      /// </summary>
      private void WriteLicenseVersionFile(string levelFile, string version)
      {
         try
         {
            using (var writer = File.CreateText(levelFile))
            {
               writer.WriteLine(version);
            }
         }
         catch (Exception ex)
         {
            DriverLicenseService.s_logger.Error(Texts.DriverLicense_LicenseVersionCreateException, ex);
         }
      }

      /// <summary>
      /// Unpacks the cabinet named by the protocol's initialization string, then copies the license
      /// out of the temporary unpack directory; both a false result and exceptions are only logged.
      /// </summary>
      private async Task UnpackLicenseIfNeededAsync(IDataSourceContainer dataSource)
      {
         try
         {
            if (await m_cabinetHandler.UnpackCabinetFileAsync(m_driverProtocol.DriverInitializationString))
            {
               UpdateLicenseInformation(dataSource);
               return;
            }
            DriverLicenseService.s_logger.Error(Texts.DriverLicense_CabinetUnpackError);
         }
         catch (Exception ex)
         {
            DriverLicenseService.s_logger.Error(Texts.DriverLicense_LicensesUpdateError, ex);
         }
      }

      /// <summary>
      /// Looks for the legacy license in the directory of the protocol file under the name from the
      /// path service, and copies it over any existing license.
      /// </summary>
      private bool CopyLegacyLicenseIfThatExist(IDataSourceContainer dataSource)
      {
         string legacyDriverLicense = Path.Combine(Path.GetDirectoryName(m_driverProtocol.FileName), m_driverLicensePathServiceCF.Value.GenerateThirdPartyLicenseExistingFileName(dataSource));
         if (File.Exists(legacyDriverLicense))
         {
            File.Copy(legacyDriverLicense, m_licenseFullPath, true);
            // Created after the copy so that the version file written next has a directory to live
            // in.
            MakeLicenseDriverFolderExist();
            return true;
         }
         return false;
      }

      /// <summary>
      /// GEN2 drivers go through the cabinet route; all others try the legacy copy.
      /// </summary>
      private async Task HandleDriverLicenseUpdateAsync(IDataSourceContainer dataSource)
      {
         if (m_driverProtocol.DriverFormat == DriverFormat.GEN2)
         {
            await UnpackLicenseIfNeededAsync(dataSource);
            return;
         }
         bool legacyLicenseCopied = CopyLegacyLicenseIfThatExist(dataSource);
         if (legacyLicenseCopied == true)
         {
            var licenseVersionFileName = Path.Combine(m_licenseFolderPath, Path.Combine(m_licenseDirPartial, this.m_licenseDirVersionFile));
            WriteLicenseVersionFile(licenseVersionFileName, m_driverProtocol.Version);
         }
         // With no legacy file, no version file is written, so the next call retries the update.
         if (legacyLicenseCopied == false)
         {
            DriverLicenseService.s_logger.Error(Texts.DriverLicense_ThirdPartyLicensingFilePathFirstPart + dataSource.Name);
         }
      }

      /// <summary>
      /// Re-resolves the protocol and rebuilds the path fields for the data source rather than
      /// relying on earlier state.
      /// </summary>
      private void UpdateLicenseInformation(IDataSourceContainer dataSource)
      {
         m_driverProtocol = GetDriverControllerProtocol(dataSource);
         if (m_driverProtocol == null)
         {
            return;
         }
         BuildLicenseFolderStructure(dataSource);
         string licenseFilePath = m_driverLicensePathServiceCF.Value.GenerateThirdPartyLicenseExistingFileName(dataSource);
         string versionFile = Path.Combine(m_licenseFolderPath, Path.Combine(m_licenseDirPartial, this.m_licenseDirVersionFile));
         // The license file name is used as a search pattern inside the temporary unpack
         // directory, and only the first match is copied.
         string[] driverLicensesFiles = Directory.GetFiles(CabinetHandler.TemporaryCabinetUnpackingSubdirectory, licenseFilePath);
         if (driverLicensesFiles.Length == 0)
         {
            DriverLicenseService.s_logger.Error(Texts.DriverLicense_LicenseModificationError + licenseFilePath);
            return;
         }
         MakeLicenseDriverFolderExist();
         File.Copy(driverLicensesFiles[0], m_licenseFullPath, true);
         WriteLicenseVersionFile(versionFile, m_driverProtocol.Version);
      }

      /// <summary>
      /// Must run before any helper that combines m_licenseFolderPath or m_licenseDirPartial, or
      /// those helpers see values left from an earlier data source.
      /// </summary>
      private void BuildLicenseFolderStructure(IDataSourceContainer dataSource)
      {
         m_licenseFolderPath = m_driverLicensePathServiceCF.Value.GenerateLicenseDirectoryPath();
         m_licenseFullPath = m_driverLicensePathServiceCF.Value.GenerateFullLicensePath(dataSource);
         m_licenseDirPartial = m_driverLicensePathServiceCF.Value.GeneratePathSafeDriverName(dataSource);
      }

      /// <summary>
      /// Only IndustrialXD data sources get a license; a null protocol is only warned about, and an
      /// empty protocol file name is logged as an error.
      /// </summary>
      private async Task CopyAllLicensesToLicenseFileAsync(IDataSourceContainer dataSource)
      {
         m_driverProtocol = GetDriverControllerProtocol(dataSource);
         if (m_driverProtocol == null)
         {
            DriverLicenseService.s_logger.Warn(Texts.DriverLicense_NoProtocolForDriverException + dataSource.Name);
         }
         else if (string.IsNullOrEmpty(m_driverProtocol.FileName))
         {
            DriverLicenseService.s_logger.Error(Texts.DriverLicense_ProtocolErrorFirstPart + dataSource.Name + Texts.DriverLicense_ProtocolErrorSecondPart + dataSource.Driver + Texts.DriverLicense_ProtocolErrorThirdPart + dataSource.DriverInitializationString + Texts.DriverLicense_ProtocolErrorFourthPart);
         }
         else if (dataSource.DataSourceType == DataSourceType.IndustrialXD)
         {
            BuildLicenseFolderStructure(dataSource);
            MakeLicenseFolderExist();
            if (IsLicenseUpToDate() == false)
            {
               await HandleDriverLicenseUpdateAsync(dataSource);
            }
         }
      }

      /// <summary>
      /// An existing license is opened as is, without a version check; otherwise generation is
      /// attempted and the file is opened if it now exists.
      /// </summary>
      async Task IDriverLicenseServiceIde.DisplayLicenseFile(IDataSourceContainer dataSource)
      {
         this.m_licenseFullPath = this.m_driverLicensePathServiceCF.Value.GenerateFullLicensePath(dataSource);
         if (File.Exists(this.m_licenseFullPath))
         {
            Process.Start(this.m_licenseFullPath);
            return;
         }
         await this.CopyAllLicensesToLicenseFileAsync(dataSource);
         bool licensePresent = File.Exists(this.m_licenseFullPath);
         // No file appears for non-IndustrialXD sources, missing protocols or a failed copy, and
         // the user then sees an error box.
         if (licensePresent == false)
         {
            ((IMessageBoxServiceCF)this.m_messageBoxServiceIde.Value).Show(Texts.DriverLicenseDisplayError_MsgBoxContent, Texts.DriverLicenseDisplayError_MsgBoxCaption, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
            return;
         }
         Process.Start(this.m_licenseFullPath);
      }

      /// <summary>
      /// Runs the same version check and update as DisplayLicenseFile, without opening anything.
      /// </summary>
      async Task IDriverLicenseServiceIde.UpdateDriverLicenseIfNeededAsync(IDataSourceContainer dataSource)
      {
         await this.CopyAllLicensesToLicenseFileAsync(dataSource);
      }

      /// <summary>
      /// The license root is created before the update-drivers directory is checked, so a missing
      /// source directory returns silently with no file written or opened.
      /// </summary>
      void IDriverLicenseServiceIde.CreateAndDisplayImportModuleLicensesFile()
      {
         string updateDriversDir = this.m_environmentService.Value.GetUpdateDriversDir();
         m_licenseFolderPath = m_driverLicensePathServiceCF.Value.GenerateLicenseDirectoryPath();
         string destinationFileName = Path.Combine(this.m_licenseFolderPath, m_allLicensesDestFileName);
         MakeLicenseFolderExist();
         try
         {
            if (Directory.Exists(updateDriversDir) == false)
            {
               return;
            }
            string[] files = Directory.GetFiles(updateDriversDir, m_licenseFileFilter);
            if (files.Length == 0)
            {
               // With no matching license files, a placeholder text is written so there is still a
               // file to open.
               File.WriteAllText(destinationFileName, Texts.No_Legacy_Third_Party_licenses);
            }
            else
            {
               using (StreamWriter writer = new StreamWriter(destinationFileName))
               {
                  foreach (string file in files)
                  {
                     // A blank line comes before each file's contents, separating the merged
                     // licenses.
                     writer.WriteLine();
                     writer.Write(File.ReadAllText(file));
                  }
               }
            }
            System.Diagnostics.Process.Start(destinationFileName);
         }
         catch (Exception ex)
         {
            // Any failure while reading, writing or starting the process is logged and not
            // rethrown.
            DriverLicenseService.s_logger.Error(Texts.DriverLicense_SpawnLicenseFile, ex);
         }
      }
   }
}
