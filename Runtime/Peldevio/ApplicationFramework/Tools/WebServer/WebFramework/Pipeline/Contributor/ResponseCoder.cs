/*
 * Renders the stored operation result: its status code and message go onto the response. When it
 * carries a payload, a media-type writer is chosen from the request's Accept types, the payload's
 * runtime type and the route's codecs, and the payload is written. If nothing matches, the result
 * becomes not acceptable and a writer is chosen by type alone.
 */
#region

using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

#endregion

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline.Contributor {
    public class ResponseCoder : IPipelineContributor, IRenderer {
        private readonly MediaWriterSelector mediaWriterSelector;

        public ResponseCoder(MediaWriterSelector mediaWriterSelector) {
            this.mediaWriterSelector = mediaWriterSelector;
        }

        public PipelineContinuation Process(ICommunicationContext context) {
            var pipelineData = context.PipelineData;
            // With no result stored, the step leaves the response untouched and continues.
            if (pipelineData.OperationResult == null) {
                return PipelineContinuation.Continue;
            }

            context.Response.StatusCode = pipelineData.OperationResult.HttpStatusCode;
            context.Response.ResponseText = pipelineData.OperationResult.Message;
            // A null payload leaves only the status code and message on the response.
            if (pipelineData.OperationResult.Result == null) {
                return PipelineContinuation.Continue;
            }

            this.WriteResult(context, pipelineData);
            return PipelineContinuation.Continue;
        }

        private void WriteResult(ICommunicationContext context, PipelineData pipelineData) {
            IMediaTypeWriter mediaTypeWriter = null;
            // When no route was resolved, as after a not-found from route resolution, an empty
            // codec list is passed.
            var codecs = pipelineData.Route == null ? new IMediaTypeWriter[0] : pipelineData.Route.Codecs;
            if (mediaTypeWriter == null) {
                mediaTypeWriter = this.mediaWriterSelector.GetBestMatchingMediaWriter(context.Request.AcceptTypes, pipelineData.OperationResult.Result.GetType(), codecs);
                if (mediaTypeWriter == null) {
                    // The not-acceptable result replaces the stored one, so the fallback below
                    // reads its payload type from this new result.
                    pipelineData.OperationResult = OperationResult.NotAcceptable();
                    context.Response.StatusCode = pipelineData.OperationResult.HttpStatusCode;
                    context.Response.ResponseText = pipelineData.OperationResult.Message;
                }
            }

            if (mediaTypeWriter == null) {
                mediaTypeWriter = this.mediaWriterSelector.GetBestMatchingMediaWriter(pipelineData.OperationResult.Result.GetType());
            }

            mediaTypeWriter.WriteTo(pipelineData.OperationResult.Result, context.Response);
        }
    }
}
