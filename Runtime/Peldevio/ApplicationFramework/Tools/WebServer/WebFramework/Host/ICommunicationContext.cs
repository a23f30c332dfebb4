/*
 * Holds the state of one exchange as it passes through the pipeline: request, response, shared
 * pipeline data, session and a numeric id, all settable.
 */
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host
{
    public interface ICommunicationContext
    {
        IRequest Request { get; set; }

        IResponse Response { get; set; }

        PipelineData PipelineData { get; set; }

        ISession Session { get; set; }

        int Id { get; set; }
    }
}
