// Stand-in for the product licence system (licence-server client): no server is reachable, so every feature check and activation is refused.
using System;

namespace Peldevio.ApplicationFramework.License.Api
{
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
    }

    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(string message, Exception exception = null)
        {
            Message = message;
            Exception = exception;
        }

        public string Message { get; }

        public Exception Exception { get; }
    }

    public interface ILicenseSystemHandler
    {
        event EventHandler<LogEventArgs> LogEvent;

        LicenseResult IsRegistered(int featureId);

        LicenseResult ActivateOnLicenseServer(string key);
    }

    public class LicenseSystemFactory
    {
        public ILicenseSystemHandler Create()
        {
            return new UnreachableLicenseSystemHandler();
        }

        private sealed class UnreachableLicenseSystemHandler : ILicenseSystemHandler
        {
            public event EventHandler<LogEventArgs> LogEvent;

            public LicenseResult IsRegistered(int featureId)
            {
                return LicenseResult.LicenseServerNotFound;
            }

            public LicenseResult ActivateOnLicenseServer(string key)
            {
                return LicenseResult.LicenseServerNotFound;
            }
        }
    }
}
