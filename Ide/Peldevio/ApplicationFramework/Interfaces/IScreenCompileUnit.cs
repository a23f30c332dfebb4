namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Designer runtime file
    /// </summary>
    public interface IScreenCompileUnit : ICompileUnit
    {
        /// <summary>
        /// Resource files of renderable controls on the screen that must be compiled with it.
        /// </summary>
        string[] RenderableControlResourceFiles { get; }
    }
}
