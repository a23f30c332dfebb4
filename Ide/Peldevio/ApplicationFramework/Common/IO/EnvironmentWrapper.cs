namespace Peldevio.ApplicationFramework.Common.IO
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Microsoft.Win32;

    /// <summary>
    /// System.Environment and Microsoft.Win32.Registry wrapper.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class EnvironmentWrapper : IEnvironmentWrapper
    {
        public string GetEnvironmentVariable(string variable)
        {
            return Environment.GetEnvironmentVariable(variable);
        }

        public object GetRegistryValue(string registryPath)
        {
            int separator = registryPath.LastIndexOf('\\');
            return separator < 0 ? null : Registry.GetValue(registryPath.Substring(0, separator), registryPath.Substring(separator + 1), null);
        }

        public bool RegistryExists(string registryPath)
        {
            int separator = registryPath.IndexOf('\\');
            RegistryKey root = GetRoot(separator < 0 ? registryPath : registryPath.Substring(0, separator));
            if (root == null)
            {
                return false;
            }

            if (separator < 0)
            {
                return true;
            }

            using (RegistryKey key = root.OpenSubKey(registryPath.Substring(separator + 1)))
            {
                return key != null;
            }
        }

        private static RegistryKey GetRoot(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "HKEY_CLASSES_ROOT": return Registry.ClassesRoot;
                case "HKEY_CURRENT_USER": return Registry.CurrentUser;
                case "HKEY_LOCAL_MACHINE": return Registry.LocalMachine;
                case "HKEY_USERS": return Registry.Users;
                case "HKEY_CURRENT_CONFIG": return Registry.CurrentConfig;
                default: return null;
            }
        }
    }
}
