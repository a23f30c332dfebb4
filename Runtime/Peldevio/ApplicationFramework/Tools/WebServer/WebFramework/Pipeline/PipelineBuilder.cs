/*
 * Assembles the request pipeline from the configuration. It builds each contributor with its
 * collaborators and gives the route table to both route resolution and the authenticator. It then
 * hands the contributors to a PipelineRunner, which calls them in this list order on every
 * request, so later steps can read what earlier steps left on the context.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Authentication;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline.Contributor;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline
{
    public class PipelineBuilder
    {
        public PipelineRunner BuildPipeline(IConfiguration configuration)
        {
            var uriMatcher = new UriTemplateMatcher();
            var mediaWriterSelector = new MediaWriterSelector();
            var routeTable = configuration.GetRouteTable();

            var routeResolver = new RouteResolver(routeTable, uriMatcher);
            var sessionResolver = new SessionResolver(new SessionManager());
            // The authenticator comes from the service container, and it gets the same route table
            // as the RouteResolver before UserAuthentication wraps it.
            var authenticator = ServiceContainerCF.GetService<Authentication.IAuthenticator>();
            authenticator.Initialize(routeTable);
            var authenticationResolver = new UserAuthentication(authenticator);
            var operationCandidateGenerator = new OperationCandidateGenerator(new OperationCreator(), new OperationFilter());
            var requestDecoding = new RequestDecoding(configuration.GetMediaTypeReaderFactory());
            var operationInvoker = new OperationInvoker();
            var responseCoder = new ResponseCoder(mediaWriterSelector);

            // Order matters here: if SessionResolver returns RenderNow with a 503, the runner
            // skips each later contributor unless it implements IRenderer.
            var contributors = new List<IPipelineContributor>();
            contributors.Add(routeResolver);
            contributors.Add(sessionResolver);
            contributors.Add(authenticationResolver);
            contributors.Add(operationCandidateGenerator);
            contributors.Add(requestDecoding);
            contributors.Add(operationInvoker);
            contributors.Add(responseCoder);
            return new PipelineRunner(contributors);
        }
    }
}
