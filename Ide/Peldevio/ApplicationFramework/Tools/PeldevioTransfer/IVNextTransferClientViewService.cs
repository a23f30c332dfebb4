namespace Peldevio.ApplicationFramework.Tools.PeldevioTransfer
{
    /// <summary>
    /// The IVNextTransferClientViewService interface.
    /// </summary>
    public interface IVNextTransferClientViewService
    {
        /// <summary>
        /// Shows the project transfer window.
        /// </summary>
        void ShowTransferProjectWindow();

        /// <summary>
        /// Shows the fetch database window.
        /// </summary>
        void ShowFetchDatabaseWindow();

        /// <summary>
        /// Shows the fetch source code window.
        /// </summary>
        bool ShowFetchSourceCodeWindow();
    }
}
