namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
    /// <summary>
    /// File extension of the JavaScript compile units a build leaves in the project folder (a
    /// screen "Screen1" gives "Screen1.js").
    /// </summary>
    internal static class JavaScriptExtensions
    {
        public const string CompilationUnitExtension = ".js";
    }
}
