// Stand-in for BeHwApiProvider.IBeHwApi: the panel hardware API the runtime asks for its brand, version and start-up watchdog.
namespace BeHwApiProvider
{
    public interface IBeHwApi
    {
        /// <summary>The brand name of the panel.</summary>
        string BrandTypeName { get; }

        /// <summary>The version of the panel runtime, e.g. "2.40.100.0".</summary>
        string RTVersion { get; }

        /// <summary>
        /// Starts (<paramref name="start"/> true) or stops the watchdog that restarts the panel when the project has
        /// not started within <paramref name="timeout"/> seconds.
        /// </summary>
        void MonitorProjectStartup(bool start, int timeout);
    }
}
