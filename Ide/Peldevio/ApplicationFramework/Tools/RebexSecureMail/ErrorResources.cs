namespace Peldevio.ApplicationFramework.Tools.RebexSecureMail
{
    /// <summary>
    /// The error texts of the secure mail.
    /// </summary>
    internal static class ErrorResources
    {
        /// <summary>
        /// The message of the exception thrown when a mail could not be sent (the text the runtime's secure mail gives the same error).
        /// </summary>
        internal const string RebexSendMailError = "Peldevio.ApplicationFramework.Tools.RebexSecureMail: Send Mail Failed.";
    }
}
