namespace Core.Api.RuntimeRequirement
{
    /// <summary>
    /// A serial port a provider uses, with the mode it runs the port in (None when the provider
    /// does not say). Two requirements are equal when port and mode are.
    /// </summary>
    public sealed class SerialPortRequirement
    {
        public SerialPortRequirement(int portNumber)
            : this(portNumber, default(SerialPortType))
        {
        }

        public SerialPortRequirement(int portNumber, SerialPortType serialPortType)
        {
            PortNumber = portNumber;
            SerialPortType = serialPortType;
        }

        public int PortNumber { get; }

        public SerialPortType SerialPortType { get; }

        public override bool Equals(object obj)
        {
            return obj is SerialPortRequirement other && other.PortNumber == PortNumber && other.SerialPortType == SerialPortType;
        }

        public override int GetHashCode()
        {
            return (PortNumber * 397) ^ (int)SerialPortType;
        }

        public override string ToString()
        {
            return $"{PortNumber}";
        }
    }
}
