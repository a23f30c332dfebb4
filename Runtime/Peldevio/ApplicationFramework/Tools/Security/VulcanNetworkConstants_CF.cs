using Microsoft.Identity.Client;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Log texts of the domain (OIDC) login and the error code of a login the user cancelled.
    /// </summary>
    internal static class VulcanNetworkConstants_CF
    {
        public const string HUMAN_LOG_MSG_103 = "Domain login failed.";
        public const string HUMAN_LOG_MSG_104 = "Could not remove the cached domain accounts.";
        public const string HUMAN_LOG_MSG_105 = "Could not refresh the domain login token.";
        public const string HUMAN_LOG_MSG_106 = "Could not create the domain login client.";
        public const string HUMAN_LOG_MSG_107 = "Could not contact the domain login authority.";
        public const string HUMAN_LOG_MSG_108 = "Domain login left for the local users login.";
        public const string HUMAN_LOG_MSG_109 = "Domain login cancelled by the user.";
        public const string HUMAN_LOG_MSG_110 = "Domain login failed with error code ";
        public const string USER_CANCELED = MsalError.AuthenticationCanceledError;
    }
}
