namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline
{
    /// <summary>
    /// Marks the pipeline contributor that writes the response; the pipeline runs it last.
    /// </summary>
    public interface IRenderer
    {
    }
}
