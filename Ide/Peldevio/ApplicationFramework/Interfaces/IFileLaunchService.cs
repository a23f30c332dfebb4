namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Opens the documents that ship with the product (licences, EULA, disclaimer) in their viewer.
    /// </summary>
    public interface IFileLaunchService
    {
        /// <summary>
        /// Opens the third party licenses document.
        /// </summary>
        void ShowThirdPartyLicenses();

        /// <summary>
        /// Opens the end user license agreement.
        /// </summary>
        void ShowEulaDocumentation();

        /// <summary>
        /// Opens the disclaimer document.
        /// </summary>
        void ShowDisclaimer();
    }
}
