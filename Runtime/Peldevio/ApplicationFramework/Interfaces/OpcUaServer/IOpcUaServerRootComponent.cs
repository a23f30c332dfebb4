namespace Peldevio.ApplicationFramework.Interfaces.OpcUaServer
{
    /// <summary>
    /// The settings of the panel's OPC UA server and the calls its server host makes to reach the tags.
    /// </summary>
    public interface IOpcUaServerRootComponent
    {
        int Port { get; set; }

        bool AllowAnonymousLogin { get; set; }

        string EncryptedUserName { get; set; }

        string UserName { get; set; }

        string HashedPassword { get; set; }

        string Password { get; set; }

        string PasswordStrength { get; set; }

        string EncryptedPasswordStrength { get; set; }

        bool PublishTagNameAsNodeId { get; set; }

        OpcUaServerTagExposureOption ExposureOption { get; set; }

        OpcUaServerTagExposureDefaultValue ExposureDefaultValue { get; set; }

        string[] IPAddresses { get; }

        string ConfigFilename { get; }

        bool UserValidate(string user, string password);

        bool Read(int[] values, out VariantValue[] value, out bool[] success);

        bool Write(int[] clientHandles, VariantValue[] value, out bool[] success);

        bool Subscribe(int[] request, int[] cookie, out int[] serverHandle, out bool[] success);

        bool SubscribeReady(int[] cookie);

        bool ModifySubscription(int[] serverHandle, int[] cookie, int[] request, out int[] result, out bool[] success);

        bool Unsubscribe(int[] serverHandle, int[] cookie, out bool[] success);
    }
}
