namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The project's configuration; UISettings holds how the runtime looks.
    /// </summary>
    public interface IProjectConfiguration
    {
        IProjectUISettings UISettings { get; }
    }
}
