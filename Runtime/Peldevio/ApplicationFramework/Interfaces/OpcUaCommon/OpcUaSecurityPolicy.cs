namespace Peldevio.ApplicationFramework.Interfaces.OpcUaCommon
{
    /// <summary>
    /// The OPC UA security policies, named as the last part of their policy uri
    /// (OpcUaSecurityPolicyMapper parses the uri an endpoint reports into this enum).
    /// </summary>
    public enum OpcUaSecurityPolicy
    {
        None,
        Basic128Rsa15,
        Basic256,
        Basic256Sha256,
        Aes128_Sha256_RsaOaep,
        Aes256_Sha256_RsaPss
    }
}
