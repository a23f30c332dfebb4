using System;

namespace Peldevio.ApplicationFramework.Tools.Registration
{
    /// <summary>
    /// Reads and writes the product's registration key in the registry and checks it; the members
    /// RegistrationService calls of RegistryKeyLicenseHandler.
    /// </summary>
    public interface IRegistryKeyLicenseHandler
    {
        bool IsValidKey(string key);

        bool IsValidDemoKey(string key);

        void SaveKey(string key);

        DateTime GetTrialStart();

        string LoadKey();
    }
}
