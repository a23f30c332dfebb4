namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Manages the communication with an OPC UA Server.
    /// </summary>
    public interface IDataSourceOpcUa : IDataSourceOpc
    {
        /// <summary>
        /// Gets or sets the URL of the OPC UA Server to connect to.
        /// </summary>
        string Url { get; set; }

        /// <summary>
        /// UserName and Password are the credentials for the server session.
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Held as plain text by this interface.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of subscriptions that will be created.
        /// </summary>
        int MaxSubscriptions { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of items that a subscription can manage.
        /// </summary>
        int MaxSubscriptionItems { get; set; }

        /// <summary>
        /// The credentials as stored, encrypted.
        /// </summary>
        string EncryptedUserName { get; set; }

        string EncryptedPassword { get; set; }

        /// <summary>
        /// Milliseconds to wait before connecting.
        /// </summary>
        int ConnectionDelay { get; set; }

        double SamplingInterval { get; set; }

        uint QueueSize { get; set; }

        OpcUaCommon.OpcUaMessageSecurityMode MessageSecurityMode { get; set; }

        OpcUaCommon.OpcUaSecurityPolicy? SecurityPolicy { get; set; }

        /// <summary>
        /// Validates and corrects the specified URL.
        /// </summary>
        /// <param name="url">The URL to validate and correct.</param>
        /// <param name="correctedUrl">The corrected URL.</param>
        /// <param name="validationError">The validation error.</param>
        /// <returns>True if the URL is valid, otherwise false.</returns>
        bool ValidateAndCorrectUrl(string url, out string correctedUrl, out string validationError);
    }
}
