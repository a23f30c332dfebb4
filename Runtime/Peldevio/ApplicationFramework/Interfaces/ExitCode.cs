using System.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Indicates how the runtime terminated.
    /// </summary>
    public enum ExitCode
    {
        /// <summary>
        /// An error, not from the runtime, has occurred.
        /// </summary>
        DefaultError = -3,

        /// <summary>
        /// The runtime terminated with an unknown error.
        /// </summary>
        Error = -1,

        /// <summary>
        /// The runtime terminated normally.
        /// </summary>
        OK = 0,
    }
}
