namespace Peldevio.ApplicationFramework.Interfaces.NuGetPackages
{
    /// <summary>
    /// Which NuGet feeds a build restores from.
    /// </summary>
    public enum NuGetPackageSources
    {
        Default,
        MicrosoftAndPeldevioSoftwareInOneFeed
    }
}
