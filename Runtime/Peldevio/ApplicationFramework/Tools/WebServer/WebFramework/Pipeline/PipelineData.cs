/*
 * Holds the values that contributors hand to one another during a single request.
 * CommunicationContextWrapper gives each context its own instance, and every property stays null
 * until a contributor sets it.
 */
using System.Collections.Specialized;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline
{
    public class PipelineData
    {
        private OperationResult operationResult;
        private RouteData route;
        private NameValueCollection uriTemplateParameters;
        private IEnumerable<IOperation> candidateOperations;

        /// <summary>
        /// SessionResolver sets this to a ServiceUnavailable result when no session can be found or
        /// started, and then asks the runner to render.
        /// </summary>
        public OperationResult OperationResult
        {
            get { return operationResult; }
            set { operationResult = value; }
        }

        public RouteData Route
        {
            get { return route; }
            set { route = value; }
        }

        public NameValueCollection UriTemplateParameters
        {
            get { return uriTemplateParameters; }
            set { uriTemplateParameters = value; }
        }

        public IEnumerable<IOperation> CandidateOperations
        {
            get { return candidateOperations; }
            set { candidateOperations = value; }
        }
    }
}
