/*
 * Checks a cabinet file's signature with helper executables, then unpacks it into a fixed folder
 * under the system temp path. UnpackCabinetFileAsync first calls VerifyCabinetFileAsync. That step
 * is skipped when the certificate verification option is off. Otherwise a checker executable runs,
 * but only if AuthenticodeTools.IsTrusted accepts it. If verification passes, the unpack folder is
 * created when missing and the unpacker executable runs. A process exit code of 0 counts as
 * success. CabinetFileUsingCustomTrustedRoot is a separate, synchronous check that uses a second
 * checker and a single thumbprint.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CliProcess;
using Peldevio.ApplicationFramework.Tools.UpdateManager;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Cabinet
{
    internal class CabinetHandler : ICabinetHandler
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CabinetHandler));
        private readonly ICliProcessWrapper _cliProcessWrapper;
        private ILazy<IIDEOptionsService> optionsService;
        /// <summary>
        /// Static, so every instance and any other caller unpacks into the same folder.
        /// </summary>
        public static string TemporaryCabinetUnpackingSubdirectory
        {
            get
            {
                return Path.Combine(Path.GetTempPath(), "cabinetunpack");
            }
        }

        /// <summary>
        /// The helper executables live in this folder, and it is also passed as the second argument
        /// to both checkers.
        /// </summary>
        private string installationDirectory
        {
            get
            {
                return Path.Combine(PeldevioApplication.StartupPath, "Runtime", "WelderaCabinetInstaller");
            }
        }

        /// <summary>
        /// Uses the real process runner and resolves the options service lazily from the service
        /// container, so options are read only when verification runs.
        /// </summary>
        public CabinetHandler()
            : this(new CliProcessWrapper(), ServiceContainerCF.GetServiceLazy<IIDEOptionsService>())
        {
        }

        public CabinetHandler(ICliProcessWrapper wrapper, ILazy<IIDEOptionsService> optionsService)
        {
            this._cliProcessWrapper = wrapper;
            this.optionsService = optionsService;
        }

        /// <summary>
        /// Returns false on a failed check, a nonzero unpacker exit code or an unexpected
        /// exception. A CryptographicException from any step is logged and rethrown with the
        /// cabinet file name.
        /// </summary>
        public async Task<bool> UnpackCabinetFileAsync(string cabinetFilePath)
        {

            try
            {
                log.Debug("Full path of cabinet file: " + cabinetFilePath + ", Unpacking to directory: " + CabinetHandler.TemporaryCabinetUnpackingSubdirectory);
                if (!await this.VerifyCabinetFileAsync(cabinetFilePath))
                {
                    log.Error("Cabinet file Authenticode verification failed");
                    return false;
                }
                // Creates the unpack folder only if it is missing and leaves any existing contents
                // in place.
                this.CleanupUnpack();
                log.Debug("Starting processing of cabinet file");
                ICliProcessWrapper cliProcessWrapper = this._cliProcessWrapper;
                string path = Path.Combine(PeldevioApplication.StartupPath, "Runtime", "WelderaCabinetInstaller", "UnpackWelderaCabinetFile.exe");
                // Each argument is quoted so paths with spaces stay single arguments, for example
                // "C:\a b\x.cab" "<temp>\cabinetunpack".
                string commandLine = "\"" + cabinetFilePath + "\"" + " " + "\"" + CabinetHandler.TemporaryCabinetUnpackingSubdirectory + "\"";
                CliProcessOptions options = null;
                int exitCode = await cliProcessWrapper.RunAsync(path, commandLine, options);
                return exitCode == 0;
            }
            catch (CryptographicException ex)
            {
                log.Error("Error during cabinet handling: " + ex.Message);
                throw new CryptographicException("Error: Cabinet signature is missing or invalid for " + Path.GetFileName(cabinetFilePath) + ". Please ensure you have a valid and trusted certificate installed.", ex);
            }
            catch (Exception ex)
            {
                // Any other exception ends in a false result instead of propagating.
                log.Error("Cabinetfile verification failed with exception: " + ex.Message);
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        private void CleanupUnpack()
        {
            if (!Directory.Exists(CabinetHandler.TemporaryCabinetUnpackingSubdirectory))
            {
                Directory.CreateDirectory(CabinetHandler.TemporaryCabinetUnpackingSubdirectory);
                CabinetHandler.log.Debug("Creating cabinet unpacking directory");
            }
        }

        /// <summary>
        /// Runs LeAuthenticode2.exe through UseCustomCertificateSelection with only the root
        /// thumbprint, and blocks until the process exits.
        /// </summary>
        public bool CabinetFileUsingCustomTrustedRoot(string cabinetFileAbsolutePath)
        {
            string customTrustedRootThumbprint = BitConverter.ToString(PublicKeys.WHITELIST_WELDERA_ROOT) ?? "";
            return this.UseCustomCertificateSelection(cabinetFileAbsolutePath, customTrustedRootThumbprint);
        }

        private async Task<bool> VerifyCabinetFileAsync(string cabinetFileAbsolutePath)
        {
            // When the option is disabled, the cabinet is treated as verified without running any
            // checker.
            if (!this.optionsService.Value.GetOption<UpdateSoftwareOptions>().EnableCertificateVerification)
            {
                return true;
            }
            return await this.CabinetFileUsingTimestampedOSTrustedRootAsync(cabinetFileAbsolutePath, this.customTrustedRootThumbprint());
        }

        private async Task<bool> CabinetFileUsingTimestampedOSTrustedRootAsync(string cabinetFileAbsolutePath, string customTrustedRootThumbprint)
        {
            string fileName = Path.Combine(PeldevioApplication.StartupPath, "Runtime", "WelderaCabinetInstaller", "LeAuthenticode.exe");
            // Refuses to run the checker unless its own signature check passes, and reports the
            // cabinet as unverified in that case.
            if (!AuthenticodeTools.IsTrusted(fileName))
            {
                return false;
            }
            // Arguments are cabinet path, installation directory and the joined thumbprint string,
            // each quoted.
            string commandLine = "\"" + cabinetFileAbsolutePath + "\"" + " " + "\"" + this.installationDirectory + "\"" + " " + "\"" + customTrustedRootThumbprint + "\"";
            int exitCode = await this._cliProcessWrapper.RunAsync(fileName, commandLine, (CliProcessOptions)null);
            return exitCode == 0;
        }

        /// <summary>
        /// Joins the three hyphenated hex strings as root__TRUSTED_ROOT__TRUSTED_ROOT_1. The third
        /// and second fields are swapped relative to the variable order above, so the checker
        /// receives them in this sequence.
        /// </summary>
        private string customTrustedRootThumbprint()
        {
            string rootThumbprint = BitConverter.ToString(PublicKeys.WHITELIST_WELDERA_ROOT);
            string trustedRoot1Thumbprint = BitConverter.ToString(PublicKeys.WHITELIST_WELDERA_TRUSTED_ROOT_1);
            string trustedRootThumbprint = BitConverter.ToString(PublicKeys.WHITELIST_WELDERA_TRUSTED_ROOT);
            return rootThumbprint + "__" + trustedRootThumbprint + "__" + trustedRoot1Thumbprint;
        }

        private bool UseCustomCertificateSelection(string cabinetFileAbsolutePath, string customTrustedRootThumbprint)
        {
            string fileName = Path.Combine(PeldevioApplication.StartupPath, "Runtime", "WelderaCabinetInstaller", "LeAuthenticode2.exe");
            bool verified = AuthenticodeTools.IsTrusted(fileName);
            if (verified)
            {
                string commandLine = "\"" + cabinetFileAbsolutePath + "\"" + " " + "\"" + this.installationDirectory + "\"" + " " + "\"" + customTrustedRootThumbprint + "\"";
                // Uses the synchronous Run, so the calling thread waits for the checker to finish.
                verified = this._cliProcessWrapper.Run(fileName, commandLine, (CliProcessOptions)null) == 0;
            }
            return verified;
        }
    }

    /// <summary>
    /// The hex form of these byte arrays, as produced by BitConverter.ToString, becomes the
    /// thumbprint arguments passed to the checkers.
    /// </summary>
    public class PublicKeys
    {
        public static readonly byte[] WHITELIST_WELDERA_ROOT = new byte[0];
        public static readonly byte[] WHITELIST_WELDERA_TRUSTED_ROOT = new byte[20];
        public static readonly byte[] WHITELIST_WELDERA_TRUSTED_ROOT_1 = new byte[20];
    }
}
