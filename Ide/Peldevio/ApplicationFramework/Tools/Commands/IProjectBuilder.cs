using System.Threading.Tasks;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    /// <summary>
    /// Builds the project for a test run or for production, from the build commands.
    /// </summary>
    public interface IProjectBuilder
    {
        bool IsProductionMode { get; set; }

        Task TestBuildAsync();

        Task ProductionBuildAsync();

        bool PublishPackage { get; set; }
    }
}
