namespace Peldevio.ApplicationFramework.Interfaces.Controls.CircularMeter
{
    using System.Collections.Generic;
    using Core.Api.Platform;

    /// <summary>
    /// The needle appearances the IDE offers per target platform (NeedleAppearanceServiceIde implements it).
    /// </summary>
    public interface INeedleAppearanceServiceIde
    {
        /// <summary>
        /// Gets whether the current target has more than one needle appearance to choose from.
        /// </summary>
        bool SupportsMultipleNeedleAppearances { get; }

        /// <summary>
        /// Gets whether the needle can be configured.
        /// </summary>
        bool NeedleIsConfigurable { get; }

        /// <summary>
        /// Gets the needle names of the current target.
        /// </summary>
        IEnumerable<string> GetAllNeedles();

        /// <summary>
        /// Registers needle names for a platform.
        /// </summary>
        void RegisterNeedleNames(IEnumerable<string> names, TargetPlatform platform);
    }
}
