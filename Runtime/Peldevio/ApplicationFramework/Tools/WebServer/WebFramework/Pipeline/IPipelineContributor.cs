/*
 * A pipeline step processes the context and returns how the pipeline proceeds: abort, continue to
 * the next step, or render the response immediately.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline
{
    public enum PipelineContinuation
    {
        Abort,
        Continue,
        RenderNow
    }

    public interface IPipelineContributor
    {
        PipelineContinuation Process(ICommunicationContext context);
    }
}
