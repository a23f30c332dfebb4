namespace Transfer.Communication
{
    /// <summary>
    /// The Int32 that starts each message on the wire: an XML document, a file sent to the
    /// terminal, or a file the terminal sends back in memory.
    /// </summary>
    public enum MessageType
    {
        Xml = 0,
        TransferFile = 2,
        TransferMemoryStreamFile = 3
    }
}
