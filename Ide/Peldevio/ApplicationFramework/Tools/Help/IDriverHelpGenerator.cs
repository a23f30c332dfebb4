using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;

namespace Peldevio.ApplicationFramework.Tools.Help
{
    /// <summary>
    /// Driver help generator.
    /// </summary>
    internal interface IDriverHelpGenerator
    {
        /// <summary>
        /// Asynchronous method that generates the driver help text.
        /// </summary>
        /// <param name="settings">Settings used during generation of driver help text.</param>
        /// <param name="useCache">Set to <b>true</b> to return the help start page already in place without unpacking again.</param>
        /// <returns>Returns path to the generated .html file.</returns>
        Task<string> GenerateHelpFileAsync(SettingsDictionary settings, bool useCache);
    }
}
