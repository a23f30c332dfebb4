using System.Diagnostics.CodeAnalysis;

namespace Core.Api.Platform
{
    /// <summary>
    /// The suppression covers a CA1711 naming warning on this enum's name.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
    public enum TargetPlatform
    {
        Windows,
        WindowsCE,
        WindowsMobile = WindowsCE,
        Desktop = Windows,
        CF = WindowsCE,
        CompactFramework = WindowsCE,
        WinCE = WindowsCE,
    }
}
