namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides services for checking if a product or module is registered. Also used by the development environment to show a
    /// registration window indicating how much time left a user has in their trial period.
    /// </summary>
    public interface IRegistrationService
    {
        /// <summary>
        /// Shows the registration window which displays details about the product, how long the trial lasts, etc.
        /// </summary>
        void ShowRegistrationWindow();

        /// <summary>
        /// Returns true if the product has been registered
        /// </summary>
        bool IsProductRegistered { get; }

        /// <summary>
        /// Registers a product by writing the key to the registry.
        /// </summary>
        /// <param name="key"></param>
        LicenseResult RegisterProduct(string key);

        /// <summary>
        /// Returns true if the product is a demo
        /// </summary>
        bool IsDemo { get; }

        /// <summary>
        /// Returns the number of trial days remaining.
        /// </summary>
        int TrialDaysRemaining { get; }

        /// <summary>
        /// Returns a boolean indicating if the product's trial period has expired.
        /// </summary>
        bool TrialExpired { get; }

        /// <summary>
        /// Return the registration key, could be blank if none.
        /// </summary>
        string RegistrationKey { get; }

        /// <summary>
        /// Returns true if Build is enabled otherwise false.
        /// </summary>
        bool IsBuildEnabled { get; }

        /// <summary>
        /// Returns true if the feature with the given id is registered.
        /// </summary>
        bool IsRegistered(int featureId);

        /// <summary>
        /// The product's licence status.
        /// </summary>
        LicenseResult ProductLicenseStatus { get; }

        /// <summary>
        /// The licence state as text (licensed, trial days left, trial expired).
        /// </summary>
        string LicenseInformation { get; }
    }
}
