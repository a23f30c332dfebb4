/*
 * Keeps a per-developer list of enabled features as registry values under HKEY_CURRENT_USER, below
 * the application's registry path with a ".Features" suffix. Register and Unregister first check
 * the current state through IsFeatureRegisteredOnDevelopmentMachine. They then open the key with
 * write access and add or delete a value named by the feature Guid.
 * CreateParentFeatureKeyOnDevelopmentMachine has to create that key first, since both writers
 * return false when it cannot be opened. A key with the same path below HKEY_LOCAL_MACHINE can
 * also be opened.
 */
namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

using Microsoft.Win32;
using System;

using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;

internal static class FeatureRegistryHelper
{
    // Used to store feature information on the development machine. A sub-suffix is added in code.
    private const string HklmDeveloperFeatureRegistrySubKeyName = "Features";

    internal static void CreateParentFeatureKeyOnDevelopmentMachine()
    {
        using var userFeatureRegistryKey = OpenCurrentUserKey();
        var featureRegistryKeyPath = GetFeatureRegistryKeyPath();

        using var featureRegistryKey = OpenFeatureRegistryKeyForCurrentUser(RegistryKeyPermissionCheck.ReadWriteSubTree);

        // An existing key is left as it is; CreateSubKey only runs when the open returned null.
        if (featureRegistryKey != null)
        {
            return;
        }

        using var parentFeatureRegistryKey = userFeatureRegistryKey.CreateSubKey(featureRegistryKeyPath);
        Assert.IsNotNull(parentFeatureRegistryKey, "Could not create the feature key below HKCU.");
    }

    internal static bool RegisterFeatureOnDevelopmentMachine(Guid featureGuid)
    {
        if (IsFeatureRegisteredOnDevelopmentMachine(featureGuid))
        {
            return false; // Feature is already registered
        }

        using var featuresRegistryKey = OpenFeatureRegistryKeyForCurrentUser(RegistryKeyPermissionCheck.ReadWriteSubTree);

        if (featuresRegistryKey == null)
        {
            return false; // Could not open registry key
        }

        // The value name and its data are both the Guid text, which the registration check parses
        // back and compares.
        featuresRegistryKey.SetValue(featureGuid.ToString(), featureGuid.ToString());

        return true;
    }

    internal static bool UnregisterFeatureOnDevelopmentMachine(Guid featureGuid)
    {
        if (!IsFeatureRegisteredOnDevelopmentMachine(featureGuid))
        {
            return false; // Does not exist
        }

        using var featuresRegistryKey = OpenFeatureRegistryKeyForCurrentUser(RegistryKeyPermissionCheck.ReadWriteSubTree);

        if (featuresRegistryKey == null)
        {
            return false; // Could not open registry key
        }

        // The earlier check has already found the value, so in the normal path DeleteValue is
        // given a name that exists.
        featuresRegistryKey.DeleteValue(featureGuid.ToString());

        return true;
    }

    internal static bool IsFeatureRegisteredOnDevelopmentMachine(Guid featureGuid)
    {
        using var featureRegistryKey = OpenFeatureRegistryKeyForCurrentUser();

        // A missing key and a missing value both end up as null here, and both count as not
        // registered.
        var featureRegistryValue = featureRegistryKey?.GetValue(featureGuid.ToString());

        if (featureRegistryValue == null)
        {
            return false;
        }

        // The stored data must parse back to the same Guid, so a value whose data differs from its
        // name is not treated as registered.
        Guid.TryParse(featureRegistryValue.ToString(), out var parsedFeatureGuid);

        return parsedFeatureGuid == featureGuid;
    }

    internal static RegistryKey OpenFeatureRegistryKeyForCurrentUser(RegistryKeyPermissionCheck registryKeyPermissionCheck = RegistryKeyPermissionCheck.Default)
    {
        return OpenRegistryKeyForCurrentUser(GetFeatureRegistryKeyPath(), registryKeyPermissionCheck);
    }

    internal static RegistryKey OpenFeatureRegistryKeyForLocalMachine(RegistryKeyPermissionCheck registryKeyPermissionCheck = RegistryKeyPermissionCheck.Default)
    {
        using var localMachineRootKey = Registry.LocalMachine;

        return localMachineRootKey.OpenSubKey(GetFeatureRegistryKeyPath(), registryKeyPermissionCheck);
    }

    internal static RegistryKey OpenRegistryKeyForCurrentUser(String subKeyPath, RegistryKeyPermissionCheck registryKeyPermissionCheck = RegistryKeyPermissionCheck.Default)
    {
        using var userRootKey = OpenCurrentUserKey();
        return userRootKey.OpenSubKey(subKeyPath, registryKeyPermissionCheck);
    }

    internal static string GetFeatureRegistryKeySubPath(string baseRegistryKeyPath)
    {
        // For example, a base path "Software\App" gives "Software\App.Features".
        return baseRegistryKeyPath + "." + HklmDeveloperFeatureRegistrySubKeyName;
    }

    private static String GetFeatureRegistryKeyPath()
    {
        return GetFeatureRegistryKeySubPath(PeldevioApplicationDT.ApplicationRegistryKeyPath);
    }

    private static RegistryKey OpenCurrentUserKey()
    {
        return Registry.CurrentUser;
    }
}
