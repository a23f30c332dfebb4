namespace Peldevio.ApplicationFramework.Tools.Registration
{
    public partial class RegistrationService
    {
        /// <summary>
        /// The registration key stored in the registry; blank if none.
        /// </summary>
        string Peldevio.ApplicationFramework.Interfaces.IRegistrationService.RegistrationKey
        {
            get { return _registryKeyLicenseHandler.LoadKey() ?? string.Empty; }
        }
    }
}
