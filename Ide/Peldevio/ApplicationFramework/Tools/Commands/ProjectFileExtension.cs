namespace Peldevio.ApplicationFramework.Tools.Commands
{
    /// <summary>
    /// The extensions of the build files a designer's build leaves in the target's build folder;
    /// no other code in the repository shows them, so they stand as the members are named.
    /// </summary>
    internal static class ProjectFileExtension
    {
        public const string TargetFile = "TargetFile";
        public const string RunnerFile = "RunnerFile";
    }
}
