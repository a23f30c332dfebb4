namespace Peldevio.ApplicationFramework.Tools.Transfer
{
    /// <summary>
    /// IDE option of the transfer: whether a download takes the project's sources along by default
    /// (the transfer reads it unless the sources are always downloaded).
    /// </summary>
    public class TransferOptions
    {
        public bool DownloadAllSourceCode { get; set; }
    }
}
