namespace TransferGUI
{
    /// <summary>
    /// What the host (the IDE) hands the transfer GUI for one transfer: the settings and callbacks
    /// of a download, a database upload or a project upload.
    /// </summary>
    public interface ITransfer
    {
    }
}
