namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    /// <summary>
    /// Validates the project before and after the product strategy builds it; false stops the build.
    /// </summary>
    public interface IProjectBuildValidator
    {
        bool ValidateProjectPreBuild();

        bool ValidateProjectPostBuild();
    }
}
