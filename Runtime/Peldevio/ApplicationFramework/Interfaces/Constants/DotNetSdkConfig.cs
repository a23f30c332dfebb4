namespace Peldevio.ApplicationFramework.Interfaces.Constants
{
    /// <summary>
    /// This class contains constants and properties that are required in many
    /// places across Application Studio for ensuring that the appropriate .Net
    /// SDK is in use.
    /// </summary>
    public static class DotNetSdkConfig
    {
        /// <summary>
        /// The suffix used in Application Studio project files for properties
        /// which are dependent upon the .Net target framework.
        /// </summary>
        public static readonly string DotNetMoniker = "net8.0";

        /// <summary>
        /// The current required .Net SDK which is used by Application Studio.
        /// </summary>
        public static readonly string RequiredNetSdkVersion = "8.0.0";

        /// <summary>
        /// The .NET runtime a project needs on the panel when it is not published self-contained
        /// (the runtime of the <see cref="DotNetMoniker"/> framework).
        /// </summary>
        public static readonly string RequiredNetRuntimeVersion = "8.0.0";

        /// <summary>
        /// The .Net version the runner builds for (the required SDK), shown after the moniker.
        /// </summary>
        public static readonly string TargetNetVersion = RequiredNetSdkVersion;

        /// <summary>
        /// The target framework the runner builds for.
        /// </summary>
        public static readonly string TargetNetFramework = DotNetMoniker;
    }
}
