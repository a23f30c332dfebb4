namespace Core.Api.RuntimeRequirement
{
    /// <summary>
    /// The mode a serial port is used in. A driver names its port's mode by the member name.
    /// </summary>
    public enum SerialPortType
    {
        None,
        Rs232,
        Rs422,
        Rs485,
    }
}
