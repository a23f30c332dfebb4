namespace Peldevio.ApplicationFramework.Interfaces
{
    using Core.Api.Platform;
    using System.Drawing.Design;

    /// <summary>
    /// Provides the interface for exchanging LT specific commands with PC based applications
    /// such as Configuration Explorer
    /// </summary>
    public interface IDataSourceDriver
    {
        /// <summary>
        /// True once InitDriver has loaded the driver.
        /// </summary>
        bool IsDriverLoaded { get; }

        /// <summary>
        /// Driver instance to pass as pDriver to the settings methods.
        /// </summary>
        object DriverObject { get; }

        /// <summary>
        /// This method initializes the driver for a data source container.
        /// </summary>
        /// <param name="driverName">Name of the driver.</param>
        void InitDriver(string driverName, string initializationString);

        /// <summary>
        /// This function propagates the SaveDriverSetting call to our Drivers so they
        /// can store all of their settings to the database.
        /// </summary>
        void SaveDriverSettings();

        /// <summary>
        /// This function propagates the loadDriverSettings call to our drivers so they
        /// can load thier settings from the database.
        /// </summary>
        void LoadDriverSettings();

        /// <summary>
        /// This function propagates the SaveDriverSetting call to our Drivers so they
        /// can store all of their settings to a binary file.
        /// This file can be found on the setup on which the driver was configured.
        /// </summary>
        /// <param name="path">Full path to the directory</param>
        /// <param name="fileName">name of the driver Data</param>
        void SaveDriverSettings(string path, string fileName);

        /// <summary>
        /// This methods deletes the drivers serilized state from the specified path.
        /// </summary>
        /// <param name="path">Full path to the directory</param>
        /// <param name="fileName">name of the driver Data</param>
        void DeleteDriverSettings(string path, string fileName);

        /// <summary>
        /// Determines if the driver has a settings form.
        /// </summary>
        /// <param name="pDriver">pDriver</param>
        bool SupportsShowDriverSettings(object pDriver);

        /// <summary>
        /// This function propagates our Drivers ShowDriverSettings call.
        /// </summary>
        /// <remarks>
        ///   Fails silently
        /// </remarks>
        /// <param name="pDriver"></param>
        bool ShowDriverSettings(object pDriver, System.IntPtr parentWindowHandle);

        bool ShowDriverSettings(object pDriver, System.IntPtr parentWindowHandle, System.Func<bool> showControllerSettingsDialogFallback);

        /// <summary>
        /// Sets the target system information for the controller driver.
        /// </summary>
        void PutTargetSystemInformationToDriver();

        /// <summary>
        /// Retrieves the filename from the driver, if the driver needs to save specific files.
        /// </summary>
        /// <param name="progID">The Prog ID.</param>
        /// <param name="buildTarget">The build target.</param>
        /// <returns>The driver file name.</returns>
        string GetDriverFile(string progID, TargetPlatform buildTarget);

        /// <summary>
        /// Sets the path to the project.
        /// </summary>
        /// <param name="path">The path to the project.</param>
        void PutProjectPathToDriver(string path);

        ControllerDriverWaitMode WaitMode { set; }
    }
}
