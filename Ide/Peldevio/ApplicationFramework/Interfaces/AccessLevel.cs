namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Access a user has to an OPC UA node's value.
    /// </summary>
    public enum AccessLevel
    {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = Read | Write
    }
}
