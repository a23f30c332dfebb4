using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces.License
{
    /// <summary>
    /// Interface between RTS and the half-round projects. 
    /// </summary>
    public interface ILicenseService
    {
        /// <summary>
        /// showStartupMessage decides whether the license message appears when the check runs.
        /// </summary>
        void Run(bool showStartupMessage);

        /// <summary>
        /// Gets the connected data items limit.  If using the unit test license, return a new limit of 1, unless in a currently running unit test.
        /// During a unit test, allow an unlimited amount of connected data items for testing.
        /// </summary>
        int GetConnectedDataItemsLimit();

        /// <summary>
        /// The limit that applies to data items with no controller connection.
        /// </summary>
        int GetUnconnectedDataItemsLimit();

        /// <summary>
        /// Returns false when no license is present.
        /// </summary>
        bool LicenseFound();

        /// <summary>
        /// Visible in the editor, so projects can turn the license message off.
        /// </summary>
        [EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        bool ShowLicenseMessage
        {
            get;
            set;
        }
    }
}
