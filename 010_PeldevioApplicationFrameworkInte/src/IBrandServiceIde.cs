using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Adds the brand settings the IDE needs on top of IBrandService, such as the default project
    /// folder name and the start button image.
    /// </summary>
    public interface IBrandServiceIde : IBrandService
    {
        string RegistrationCodeSeed { get; }
        string DefaultProjectFolderName { get; }
        string AutomaticUpdateName { get; }
        Image StartButtonImage { get; }
        string ExtendedDetailedProductName { get; }

        /// <summary>
        /// The product's folder under the company's folder in the shared documents.
        /// </summary>
        string ProductFolderName { get; }
    }
}
