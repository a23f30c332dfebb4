/*
 * Implements the version info service with a startup method that does nothing, so no version
 * information is shown.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.SilentMode
{
    public sealed class SilentVersionInfoService : IVersionInfoService
    {
        public void ShowVersionInfoOnStartup()
        {
        }
    }
}
