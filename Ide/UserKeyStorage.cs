/*
 * Reads and writes string values under a per-user registry subkey built from the application's
 * registry path. Each use of Key opens a fresh writable handle. GetKey returns empty when the
 * subkey or value is absent, and SetKey creates the subkey first.
 */
using System;
using System.Security;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common.Utilities;

public static class UserKeyStorage
{
    private static readonly string _subkeyPath;

    static UserKeyStorage()
    {
        _subkeyPath = string.Format(@"Software\{0}\Security\", PeldevioApplicationDT.ApplicationRegistryKeyPath);
    }

    private static RegistryKey Key
    {
        get
        {
            // Yields null when the subkey does not exist yet.
            return Registry.CurrentUser.OpenSubKey(_subkeyPath, writable: true);
        }
    }

    internal static string GetKey(string keyName)
    {
        if (Key == null)
        {
            return string.Empty;
        }
        string[] valueNames = Key.GetValueNames();
        for (int i = 0; i < valueNames.Length; i++)
        {
            string valueName = valueNames[i];
            // Case-sensitive match, so a name differing only in case is skipped.
            if (string.Compare(valueName, keyName) == 0)
            {
                return (string)Key.GetValue(valueName);
            }
        }
        return string.Empty;
    }

    internal static void SetKey(string keyName, string keyValue)
    {
        if (Key == null)
        {
            Registry.CurrentUser.CreateSubKey(_subkeyPath);
        }
        
        // Key reopens here, so a subkey just created is found.
        Key.SetValue(keyName, keyValue, RegistryValueKind.String);
    }
}
