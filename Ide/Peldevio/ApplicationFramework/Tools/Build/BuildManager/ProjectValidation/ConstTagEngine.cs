namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// Global reference names of the project's engine objects.
    /// </summary>
    internal static class ConstTagEngine
    {
        /// <summary>
        /// The security manager, under the name a generated project gives it (Generated.Security).
        /// </summary>
        public const string SecurityManagerTagName = "Security";
    }
}
