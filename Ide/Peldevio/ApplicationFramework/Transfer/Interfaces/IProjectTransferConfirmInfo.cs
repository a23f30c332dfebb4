namespace Peldevio.ApplicationFramework.Transfer.Interfaces
{
    /// <summary>
    /// An item of the transfer confirmation list (ProjectTransferConfirmInfo implements it): a file,
    /// its description and whether it stays on the panel.
    /// </summary>
    public interface IProjectTransferConfirmInfo
    {
        string FileName { get; set; }
        string Description { get; set; }
        bool KeepOnTerminal { get; set; }
    }
}
