namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.Abstractions
{
    using System.Threading.Tasks;
    using Peldevio.ApplicationFramework.Interfaces.Build;

    /// <summary>
    /// Compiles or publishes the runtime project written by the composer.
    /// </summary>
    public interface IBuilder
    {
        Task<ICompilerResultsContainer> BuildAsync(string directory, string name);

        Task<ICompilerResultsContainer> PublishAsync(string directory, string name);

        string GetExecutablePath();
    }
}
