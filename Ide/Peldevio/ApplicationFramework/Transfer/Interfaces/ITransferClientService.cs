namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
    /// <summary>
    /// The TCP connection to the terminal at Address.
    /// </summary>
    public interface ITransferClientService
    {
        string Address { get; set; }

        void Connect();
        void Disconnect(string reason);
    }
}
