/*
 * Chooses, among the candidates whose inputs are all bound, the one with the most parameters and
 * invokes it, storing its result. When no candidate is fully bound, it records a bad request and
 * renders at once.
 */
#region

using System.Linq;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline.Contributor {
    public class OperationInvoker : IPipelineContributor {
        public PipelineContinuation Process(ICommunicationContext context) {
            var validCandidates = context.PipelineData.CandidateOperations.Where(a => a.IsAllInputValid).ToList();
            if (validCandidates.Count == 0) {
                context.PipelineData.OperationResult = OperationResult.BadRequest();
                return PipelineContinuation.RenderNow;
            }

            // The sort is stable, so ties keep candidate order. A bound two-parameter method beats
            // a bound parameterless one, and between two bound one-parameter methods the first
            // listed wins.
            var winningOperation = validCandidates.OrderByDescending(a => a.Inputs.Count()).First();
            var methodResult = winningOperation.Invoke();
            // A method returning an OperationResult sets its own status; any other return value,
            // null included, is wrapped as Ok.
            context.PipelineData.OperationResult = methodResult as OperationResult ?? OperationResult.Ok(methodResult);
            return PipelineContinuation.Continue;
        }
    }
}
