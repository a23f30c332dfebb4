using System.Diagnostics.CodeAnalysis;

namespace Core.Api.Platform
{
    /// <summary>
    /// NotApplicable is used where the target has no CE version, such as Windows.
    /// </summary>
    public enum TargetPlatformVersion
    {
        NotApplicable,
        CE6,
        CE8,
        WindowsCE5,
        CEDevice5,
        ElegantSlate,
        Version40,
        Desktop = NotApplicable,

        /// <summary>
        /// No version given (the name ITargetService's callers use for NotApplicable).
        /// </summary>
        None = NotApplicable,

        PlatformVersion20012 = 7,
        PlatformVersion20013 = 8,

        /// <summary>
        /// A PC client device (64-bit operating system).
        /// </summary>
        ClientDevice = 9,

        Linux = 10,
    }
}
