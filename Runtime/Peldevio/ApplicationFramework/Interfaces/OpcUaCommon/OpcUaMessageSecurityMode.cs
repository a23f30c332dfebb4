namespace Peldevio.ApplicationFramework.Interfaces.OpcUaCommon
{
    /// <summary>
    /// The message security an OPC UA connection asks for.
    /// </summary>
    public enum OpcUaMessageSecurityMode
    {
        None,
        Sign,
        SignAndEncrypt
    }
}
