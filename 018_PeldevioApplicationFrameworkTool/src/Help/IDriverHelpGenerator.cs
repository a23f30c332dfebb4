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
        /// <param name="forceRegeneration">Set to <b>true</b> if helpfile should be generated even if one is found existing in cache.</param>
        /// <returns>Returns path to the generated .html file or <b>null</b> if no file is generated.</returns>
        Task<string> GetDriverHelpAsync(SettingsDictionary settings, bool forceRegeneration);

        /// <summary>
        /// Clears the runtime settings kept from earlier generations, so the next
        /// GetDriverHelpAsync call starts without them.
        /// </summary>
        void ResetRuntimeSettings();
    }
}
