using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.Help
{
    /// <summary>
    /// Creates driver help generators.
    /// </summary>
    internal interface IDriverHelpGeneratorFactory
    {
        /// <summary>
        /// Creates a driver help generator for the given driver format.
        /// </summary>
        /// <param name="driverFormat">The format of the driver.</param>
        /// <returns>The driver help generator.</returns>
        IDriverHelpGenerator GetDriverHelpGenerator(DriverFormat driverFormat);
    }
}
