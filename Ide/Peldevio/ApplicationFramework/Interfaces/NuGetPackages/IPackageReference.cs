namespace Peldevio.ApplicationFramework.Interfaces.NuGetPackages
{
    /// <summary>
    /// A NuGet package installed in the project, referenced by the generated project file.
    /// </summary>
    public interface IPackageReference
    {
        string Id { get; }

        string Version { get; }
    }
}
