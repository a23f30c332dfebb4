namespace Peldevio.ApplicationFramework.Tools.Registration
{
    public partial class RegistrationService
    {
        /// <summary>
        /// Reads the registration state the registry key handler finds at start (a key, a demo key
        /// or none) and logs it; the service's checks read the handler each time they are asked.
        /// </summary>
        private void InitializeState()
        {
            var key = _registryKeyLicenseHandler.LoadKey();
            if (_registryKeyLicenseHandler.IsValidKey(key))
                Log.Info("Registration key found");
            else if (_registryKeyLicenseHandler.IsValidDemoKey(key))
                Log.Info("Demo registration key found");
            else
                Log.Info("No valid registration key found");
        }
    }
}
