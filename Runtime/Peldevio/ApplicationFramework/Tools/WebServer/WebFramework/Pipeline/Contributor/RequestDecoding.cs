/*
 * Pipeline step that, when the request has a body, reads it with a media-type reader chosen by the
 * request's content type. It binds the result to candidate operations that still lack an input
 * able to take the route's resource type. The body is read once for each such operation.
 */
#region

using System.Linq;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.OperationModel;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline.Contributor {
    public class RequestDecoding : IPipelineContributor {
        private readonly MediaTypeReaderFactory mediaTypeReaderFactory;

        public RequestDecoding(MediaTypeReaderFactory mediaTypeReaderFactory) {
            this.mediaTypeReaderFactory = mediaTypeReaderFactory;
        }

        public PipelineContinuation Process(ICommunicationContext context) {
            // Only a positive content length triggers decoding, so an empty body leaves every
            // candidate as it was.
            if (context.Request.ContentLength > 0) {
                this.DecodeRequestBody(context);
            }

            return PipelineContinuation.Continue;
        }

        private void DecodeRequestBody(ICommunicationContext context) {
            var inputValue = (object)null;
            var resourceType = context.PipelineData.Route.ResourceType;
            foreach (var operation in context.PipelineData.CandidateOperations.Where(a => !a.IsAllInputValid).Where(a => a.Inputs.Any(b => b.InputType.IsAssignableFrom(resourceType)))) {
                // The body goes to the first still-unset parameter that can take the resource
                // type, so each operation gets at most one parameter from it.
                IInputMember input = operation.Inputs.First(a => !a.HasBeenSet && a.InputType.IsAssignableFrom(resourceType));
                inputValue = this.ReadRequestBody(context, input.Name);
                // Missing.Value means no reader exists for the content type, so the operation
                // stays unbound and the invoker may pick another candidate.
                if (inputValue == Missing.Value) {
                    continue;
                }

                // TrySet's result is ignored, so a value of the wrong runtime type just leaves the
                // input unset.
                input.TrySet(inputValue);
            }
        }

        private object ReadRequestBody(ICommunicationContext context, string parameterName) {
            var resourceType = context.PipelineData.Route.ResourceType;
            IMediaTypeReader mediaTypeReader = null;
            if (mediaTypeReader == null) {
                // The reader is looked up by content type on every call.
                mediaTypeReader = this.mediaTypeReaderFactory.Create(context.Request.ContentType);
                if (mediaTypeReader == null) {
                    return Missing.Value;
                }
            }

            return mediaTypeReader.ReadFrom(context.Request, resourceType, parameterName);
        }
    }
}
