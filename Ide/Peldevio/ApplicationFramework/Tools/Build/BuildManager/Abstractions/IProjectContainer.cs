namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    using System.Threading.Tasks;

    /// <summary>
    /// The project file of the runtime project, and the files it takes beside the generated code.
    /// </summary>
    public interface IProjectContainer
    {
        string[] GetAdditionalBuildFiles(object itemContainedObject, string targetPath);

        Task UnpackCabinetFilesAsync(string targetPath);
    }
}
