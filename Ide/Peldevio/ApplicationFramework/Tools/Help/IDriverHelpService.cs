using Peldevio.ApplicationFramework.Interfaces;
using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Help
{
    /// <summary>
    /// Service responsible for generating and retrieving driver helps.
    /// </summary>
    internal interface IDriverHelpService
    {
        /// <summary>
        /// Gets the help for the specified data source.
        /// </summary>
        /// <param name="dataSourceContainer">Container holding information about the data source for which help should be generated and retrieved.</param>
        /// <returns></returns>
        Task GetDriverHelp(IDataSourceContainer dataSourceContainer);

        /// <summary>
        /// Checks whether the given locale is valid for driver help.
        /// </summary>
        /// <param name="localeID"></param>
        /// <param name="backupLocaleID"></param>
        /// <returns>True if the locale is valid, otherwise false.</returns>
        bool IsValidHelpLocale(string localeID, string backupLocaleID);

        /// <summary>
        /// Checks the driver user guide's version file against the driver's version.
        /// </summary>
        bool IsNewDriverHelpVersion(string driverUserGuidePath, string driverVersion);
    }
}
