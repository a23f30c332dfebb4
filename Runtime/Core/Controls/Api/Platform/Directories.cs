/*
 * Lazily reads the Compact Framework SDK assembly folder from a local machine registry key built
 * from the version constant, then caches it in a static field. Any failure is logged and rethrown
 * unchanged.
 */
using System;
using System.Globalization;
using log4net;
using Microsoft.Win32;

namespace Core.Controls.Api.Platform
{
    public static class Directories
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Directories));
        private const string CFVersion = "v3.5.0.0";

        private static string m_CompactFrameworkPath;

        public static string CompactFrameworkPath
        {
            get
            {
                // The registry is read again whenever the cached value is null or empty, including
                // when an earlier read found no default value.
                if (String.IsNullOrEmpty(m_CompactFrameworkPath))
                {
                    try
                    {
                        string path = String.Format(CultureInfo.InvariantCulture,
                                                    "SOFTWARE\\Microsoft\\.NETCompactFramework\\{0}\\WindowsCE\\AssemblyFoldersEx",
                                                    CFVersion);
                        // If the key does not exist, OpenSubKey returns null and the next call
                        // throws, which the handler below logs and rethrows.
                        using (RegistryKey compactFrameworkKey = Registry.LocalMachine.OpenSubKey(path, false))
                        {
                            // An empty value name reads the key's default value; the as cast gives
                            // null when that value is not a string.
                            m_CompactFrameworkPath = compactFrameworkKey.GetValue(String.Empty) as string;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Failed to get installation path of Microsoft Compact Framework SDK", ex);
                        throw;
                    }
                }

                return m_CompactFrameworkPath;
            }
        }
    }
}
