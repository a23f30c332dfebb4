namespace Transfer
{
    /// <summary>
    /// A panel's modules service, as the transfer tasks ask the transfer service for it.
    /// </summary>
    public interface ITransferModules
    {
    }
}
