namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Linq;

    using Core.Api.Platform;

    /// <summary>
    /// Controller Driver Interface
    /// </summary>
    public interface IControllerDriver
    {
        /// <summary>
        /// Gets a value indicating whether the driver is loaded.
        /// </summary>
        bool IsDriverLoaded { get; }

        /// <summary>
        /// This function will load the actual driver.
        /// </summary>
        void LoadDriver();

        /// <summary>
        /// retrieve the filename from the driver, if the driver needs to save specific files.
        /// </summary>
        /// <param name="progID">The Prog ID.</param>
        /// <param name="buildTarget">The build target.</param>
        /// <returns>The driver file name.</returns>
        string GetDriverFile(string progID, TargetPlatform buildTarget);

        /// <summary>
        /// This function will save the driver's settings.
        /// </summary>
        void SaveDriverSettings();

        /// <summary>
        /// This function will save the driver's settings to the specified path.
        /// </summary>
        /// <param name="path">The save path.</param>
        /// <param name="fileName">The file name to save under.</param>
        void SaveDriverSettings(string path, string fileName);

        /// <summary>
        /// This function will delete the driver's settings at the specified path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="fileName">The file name.</param>
        void DeleteDriverSettings(string path, string fileName);

        /// <summary>
        /// Sets the path to the project.
        /// </summary>
        /// <param name="path">The path to the project.</param>
        void PutProjectPathToDriver(string path);

        /// <summary>
        /// Sets the controller ID for the runtime.
        /// </summary>
        /// <param name="driverNumber">ID of the controller. </param>
        void PutDriverNumberToDriver(int driverNumber);

        /// <summary>
        /// Loading Driver Settings to Controller
        /// </summary>
        void LoadDriverSettings();

        ControllerDriverWaitMode WaitMode { set; }

    }
}
