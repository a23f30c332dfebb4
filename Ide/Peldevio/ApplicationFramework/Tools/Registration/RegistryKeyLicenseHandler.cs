/*
 * Keeps the offline registration key and the trial start date in the Windows registry and
 * validates keys with KeyValidator. Keys are written only for the current user but read from the
 * local machine first. The trial start is read from a shell entry under the classes root named
 * after the product's short name. If no usable date is found there, it falls back to the creation
 * time of the application's startup folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Registration
{
    public class RegistryKeyLicenseHandler : IRegistryKeyLicenseHandler
    {
        private const string REGISTRATION_KEY = "RegistrationKey";
        private readonly string _productName;

        public RegistryKeyLicenseHandler()
        {
            _productName = Texts.ProductShortName;
        }

        public bool IsValidKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            // Each call builds a new KeyValidator, which resolves the brand service from the
            // service container.
            return new KeyValidator().IsValidKey(key);
        }

        public bool IsValidDemoKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false;
            }

            // The demo validator hashes the brand seed with "demokey" appended, so demo keys are
            // compared against a different stored hash than full keys.
            return new KeyValidator(isDemoKey: true).IsValidKey(key);
        }

        public void SaveKey(string key)
        {
            RegistryKey registryKey = null;
            try
            {
                // The key is opened writable, and the subkey is created when the install path
                // doesn't exist yet for this user.
                registryKey = Registry.CurrentUser.OpenSubKey(PeldevioApplicationDT.ApplicationInstallRegistryKeyPath, true);
                if (registryKey == null)
                {
                    registryKey = Registry.CurrentUser.CreateSubKey(PeldevioApplicationDT.ApplicationInstallRegistryKeyPath,
                        RegistryKeyPermissionCheck.ReadWriteSubTree);
                }

                registryKey.SetValue(REGISTRATION_KEY, key, RegistryValueKind.String);
            }
            finally
            {
                // The handle is closed even when writing fails; the exception still reaches the
                // caller.
                if (registryKey != null)
                {
                    registryKey.Close();
                }
            }
        }

        public DateTime GetTrialStart()
        {
            var trialStart = GetAppRegistryTrialStart();
            // MinValue means the registry held no usable date: the value is either missing or
            // unparseable in every culture tried.
            if (trialStart == DateTime.MinValue)
            {
                var info = new DirectoryInfo(PeldevioApplication.StartupPath);
                trialStart = info.CreationTime;
            }

            return trialStart;
        }

        public string LoadKey()
        {
            return LoadKey(PeldevioApplicationDT.ApplicationInstallRegistryKeyPath);
        }

        /// <summary>
        /// Load a registration key from a specific registry path.
        /// </summary>
        /// <param name="keyPath">Registry path</param>
        public string LoadKey(string keyPath)
        {
            // The local machine value is used only when it actually exists there. Otherwise the
            // current user's value is returned, or empty when that subkey is missing. A stored
            // value that isn't a string comes back as null because of the as cast.
            using (var key = Registry.LocalMachine.OpenSubKey(keyPath, false))
            {
                if (key != null && key.GetValueNames().Contains(REGISTRATION_KEY))
                {
                    return key.GetValue(REGISTRATION_KEY, string.Empty) as string;
                }
            }

            using (var key = Registry.CurrentUser.OpenSubKey(keyPath, false))
            {
                if (key != null)
                {
                    return key.GetValue(REGISTRATION_KEY, string.Empty) as string;
                }
            }

            return string.Empty;
        }

        private DateTime GetAppRegistryTrialStart()
        {
            var initialStartTime = DateTime.MinValue;
            using (var key = Registry.ClassesRoot.OpenSubKey(string.Format(@"*\shell\{0}", _productName), false))
            {
                if (key != null)
                {
                    var startTimeString = (string) key.GetValue(null, string.Empty);
                    // The date is parsed with the current culture, then the installed UI culture,
                    // then the invariant culture. A failed TryParse sets its out value to
                    // MinValue, so if all three fail the result stays MinValue.
                    if (!DateTime.TryParse(startTimeString, out initialStartTime))
                    {
                        if (!DateTime.TryParse(startTimeString, CultureInfo.InstalledUICulture, DateTimeStyles.None, out initialStartTime))
                        {
                            DateTime.TryParse(startTimeString, CultureInfo.InvariantCulture, DateTimeStyles.None, out initialStartTime);
                        }
                    }
                }
            }

            return initialStartTime;
        }
    }
}
