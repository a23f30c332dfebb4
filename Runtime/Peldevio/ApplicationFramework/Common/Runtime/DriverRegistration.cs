/*
 * Registers the COM drivers found in a folder once and remembers that it has done so.
 * RegisterDrivers skips all work only when the first byte of the folder's ComRegistration.config
 * marks registration as done and, on Windows CE, a marker value exists in the registry. Otherwise
 * it self-registers each candidate file, collects every failure, and raises a shutdown request if
 * any file failed. The done marks are written only after all files succeed.
 * CheckAndResetDriverRegistration flips the file byte back, so the next RegisterDrivers call
 * registers everything again.
 */
using System;
using System.IO;
using System.Security;
using System.Linq;
using System.Text;
using Core.Component.Api.Instantiation;
using log4net;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Resources.Texts.Properties;

namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// Handles COM registration. Use Case:
    /// * Need to invoke the 'regsvr32' equivalent from within a running runtime to register new devices 
    /// that the runtime needs. Registry is locked after boot so we cannot simply modify the registry.
    /// </summary>
    public sealed class DriverRegistration
    {
        public const string RegistrationConfigFilename = "ComRegistration.config";
        /// <summary>
        /// Registry value name; the registry marker itself is read and written through
        /// Texts.RegistryValueNames.NewWithdrawnImage.
        /// </summary>
        private const string ComRegistrationDoneValueName = "ComRegistrationDoneOnThisImage";

        /// <summary>
        /// The value is stored as the first byte of the config file: 0 means registered, 1 means
        /// registration is needed.
        /// </summary>
        public enum ComConfig: byte
        {
            DoNotNeedToRegister=0,
            NeedToRegister=1
        }
        
        public static void RegisterDrivers(string path)
        {
            string comConfigDefaultPath = Path.Combine(path, RegistrationConfigFilename);
            if (IsRegistrationDone(comConfigDefaultPath) && IsRegistrationDoneOnThisImage())
            {
                return;
            }

            // On platforms other than Win32NT every file in the folder is tried; only Win32NT
            // narrows the list to .dll files, compared case-insensitively.
            string[] driverDlls = Directory.GetFiles(path);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                driverDlls = (from file in driverDlls
                              where Path.GetExtension(file).Equals(".dll", StringComparison.InvariantCultureIgnoreCase)
                              select file).ToArray();
            }

            // Every file is attempted even after a failure, so the error message lists all
            // failures and not just the first.
            try
            {
                StringBuilder failedRegistrationErrors = new StringBuilder();
                for (int i = 0; i < driverDlls.Length; ++i)
                {
                    string driver = driverDlls[i];
                    if (!RegisterDLL(driver))
                    {
                        failedRegistrationErrors.AppendFormat(TextsCF.FailedRegistration, Path.GetFileName(driver));
                    }
                }

                if (failedRegistrationErrors.Length > 0)
                {
                    // Throwing here skips the two marks below, so the next call retries
                    // registration.
                    throw new ControlledRequestForShutdownException(String.Format(TextsCF.RegisterDriversError, failedRegistrationErrors));
                }
            }
            finally
            {
                // Runs even when the exception above is thrown, so registrations that succeeded
                // are still flushed.
                COMHelper.FlushRegistry();
            }

            // Only an existing config file is updated; if it is missing, IsRegistrationDone stays
            // false and every call registers again.
            SetRegistrationDone(comConfigDefaultPath);
            SetNewWithdrawImageValue();
        }

        public static bool CheckAndResetDriverRegistration(string path)
        {
            string comConfigDefaultPath = Path.Combine(path, RegistrationConfigFilename);
			// A missing file, or a first byte other than 0, returns false and leaves everything
			// unchanged.
			if (IsRegistrationDone(comConfigDefaultPath))
			{
				// Overwrites the first byte with 1, so the next RegisterDrivers call cannot take
				// its early return.
				SetNeedToRegister(comConfigDefaultPath);
				return true;
			}
		    return false;
        }
        
        /// <summary>
        /// Checks the registration config file to see if the drivers have already been registered.
        /// </summary>
        /// <returns>true if the config file exists and is marked as not needing registration</returns>
        static bool IsRegistrationDone(string fullFilePath)
        {
            if (File.Exists(fullFilePath))
            {
                using (FileStream file = new FileInfo(fullFilePath).Open(FileMode.Open))
                {
                    // ReadByte returns -1 for an empty file, which does not equal 0, so an empty
                    // file counts as not registered.
                    if (file.ReadByte() == (int) ComConfig.DoNotNeedToRegister)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static bool IsRegistrationDoneOnThisImage()
        {
            // Outside Windows CE there is no registry check, and only the config file decides.
            if (PeldevioApplication.IsWinCEPlatform)
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Texts.RegistryKeys.CommonKey))
                {
                    // The marker counts only when it is stored as a string; a missing key, a
                    // missing value, or a value of another type all mean not done.
                    if ( (key == null) || !(key.GetValue(Texts.RegistryValueNames.NewWithdrawnImage) is string) )
                    {
                        return false;
                    }
                    return true;
                }
            }

            return true;
        }

        static void SetRegistrationDone(string fullFilePath)
        {
            if (File.Exists(fullFilePath))
            {
                using (FileStream file = new FileInfo(fullFilePath).Open(FileMode.Open))
                {
                    // The stream opens at position 0, so this replaces the first byte and keeps
                    // the rest of the file.
                    file.WriteByte((byte) ComConfig.DoNotNeedToRegister);
                }
            }

        }

        static void SetNeedToRegister(string fullFilePath)
        {
            if (File.Exists(fullFilePath))
            {
                using (FileStream file = new FileInfo(fullFilePath).Open(FileMode.Open))
                {
                    file.WriteByte((byte)ComConfig.NeedToRegister);
                }
            }

        }

        static void SetNewWithdrawImageValue()
        {
            if (PeldevioApplication.IsWinCEPlatform)
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Texts.RegistryKeys.CommonKey))
                {
                    // Both the name and the data are the same text; the check above only tests
                    // that a string is present.
                    key.SetValue(Texts.RegistryValueNames.NewWithdrawnImage, Texts.RegistryValueNames.NewWithdrawnImage, RegistryValueKind.String);
                }
            }
        }

        static bool RegisterDLL(string filePath)
        {

            using (COMHelper helper = new COMHelper(filePath))
            {
                // A file that reports no need to self-register counts as a success.
                if (helper.ShouldSelfRegister())
                {
                    return helper.SelfRegister();
                }
            }
            return true;
        }

        static string[] FilterFilesByExtension(string path, string extension)
        {
            return (from file in Directory.GetFiles(path)
                    where Path.GetExtension(file).Equals(extension, StringComparison.InvariantCultureIgnoreCase)
                    select file).ToArray();
        }

    }
}
