namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// Names shared by the Python compile units of a build. No code shows the code file's
    /// extension, so it stands as its own name.
    /// </summary>
    internal static class PythonCommon
    {
        public const string PythonCodeExtension = "PythonCodeExtension";
    }
}
