/*
 * Lets routes that allow anonymous access pass unchecked. For other routes it asks the
 * authenticator, continuing when the request is authenticated and rendering at once otherwise.
 */
#region

using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline.Contributor {
    public class UserAuthentication : IPipelineContributor {
        private readonly IAuthenticator authenticator;

        public UserAuthentication(IAuthenticator authenticator) {
            this.authenticator = authenticator;
        }

        public PipelineContinuation Process(ICommunicationContext context) {
            // Reads Route, so this step needs route resolution to have run first.
            if (context.PipelineData.Route.AllowAnonymous) {
                return PipelineContinuation.Continue;
            }

            // Whatever the authenticator changes on the context happens before the render decision
            // is returned.
            return !(this.authenticator.IsAuthenticatedWithSideEffects(context)) ? PipelineContinuation.RenderNow : PipelineContinuation.Continue;
        }
    }
}
