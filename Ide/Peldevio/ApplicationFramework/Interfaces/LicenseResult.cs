namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The outcome of a product licence check or registration as IRegistrationService reports it:
    /// the licence system's results RegistrationService converts, and the key results the
    /// registration window reports.
    /// </summary>
    public enum LicenseResult
    {
        ProductKeyAndActivationOK,
        ProductKeyOkAndActivationPending,
        ProductKeyOkAndNoActivation,
        SerialAndActivationPending,
        SerialNeedsToBeReactivating,
        SerialOkAndNoActivation,
        SerialAndForceUpgradeActivationPending,
        InvalidSerial,
        LicenseServerNotFound,
        LicenseServerAccessFailed,
        MissingRegistrationKey,

        // The registration window's name for a good key: the service reports one as ProductKeyAndActivationOK.
        KeyAdded = ProductKeyAndActivationOK,
        NonProductActivationKey = 11,
        WrongKeyVersion = 12,
        ErrorInSystemTime = 13,
        FingerprintFailed = 14,
        HardwareMismatch = 15,
        FailedToConnectToTheLogOrLicenseServer = 16,
        ErrorInLicense = 17,
        LicenseServerError = 18,
    }
}
