/*
 * Read-only description of a terminal model: its name, panel base name, hardware ids, platform,
 * version and CPU architecture, with GetParameter giving untyped access to further named settings.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;

namespace Core.Api.ProjectTarget
{
    public interface ITerminalDescription
    {
        string Name { get; }
        string PanelBaseName { get; }
        IEnumerable<int> HardwareIds { get; }
        TargetPlatform Platform { get; }
        TargetPlatformVersion PlatformVersion { get; }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Cpu")]
        CpuArchitecture CpuArchitecture { get; }

        /// <summary>
        /// Returns object, so callers must cast the result to the type they expect.
        /// </summary>
        object GetParameter(string parameterName);

        /// <summary>
        /// True for a model that runs without screens (headless).
        /// </summary>
        bool IsHeadless { get; }
    }
}
