/*
 * Pipeline step that builds operations for the resolved route's handler, narrows them with the
 * filter, and stores the survivors as candidate operations. Request decoding and the invoker work
 * from these candidates later. It needs Route to be set already, because the creator reads its
 * handler type.
 */
#region

using System.Linq;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline.Contributor {
    public class OperationCandidateGenerator : IPipelineContributor {
        private readonly OperationCreator operationCreator;
        private readonly OperationFilter operationFilter;

        public OperationCandidateGenerator(OperationCreator operationCreator, OperationFilter operationFilter) {
            this.operationCreator = operationCreator;
            this.operationFilter = operationFilter;
        }

        public PipelineContinuation Process(ICommunicationContext context) {
            var unfilteredOperations = this.operationCreator.CreateForHandler(context);
            var candidateOperations = this.operationFilter.ApplyFilter(unfilteredOperations, context);
            // With no survivors, for instance when every method name fails a method-name filter,
            // the step records a not-found result and asks the pipeline to render at once.
            if (candidateOperations.Count() == 0) {
                context.PipelineData.OperationResult = OperationResult.NotFound();
                return PipelineContinuation.RenderNow;
            }

            context.PipelineData.CandidateOperations = candidateOperations;
            return PipelineContinuation.Continue;
        }
    }
}
