using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Where a build failed.
    /// </summary>
    public enum BuildFailedVariant
    {
        Default,
        SameDomain,
        ProjectValidation,
        ErrorList,
    }

    /// <summary>
    /// Raised with the build's BuildFailed event.
    /// </summary>
    public class BuildFailedEventArgs : EventArgs
    {
        public BuildFailedEventArgs(BuildFailedVariant variant)
        {
            Variant = variant;
        }

        public BuildFailedVariant Variant { get; }
    }
}
