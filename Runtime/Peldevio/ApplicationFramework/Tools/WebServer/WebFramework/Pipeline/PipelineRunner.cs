/*
 * Runs each request through an ordered list of contributors. It stamps the context with a request
 * id, logs the request and response at debug level, and calls each contributor's Process in list
 * order. When a contributor returns RenderNow, later contributors are skipped unless they
 * implement IRenderer; Abort, or any exception, ends the run with a 500 response.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using log4net;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Pipeline
{
    public class PipelineRunner
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PipelineRunner));

        private readonly IEnumerable<IPipelineContributor> contributors;
        /// <summary>
        /// Shared by every request this runner handles. It is only changed through Interlocked, so
        /// concurrent requests get distinct ids starting at 1.
        /// </summary>
        private int requestId;

        public PipelineRunner(IEnumerable<IPipelineContributor> contributors)
        {
            this.contributors = contributors;
        }

        public void ExecutePipeline(ICommunicationContext context)
        {
            try
            {
                var id = Interlocked.Increment(ref requestId);
                context.Id = id;
                LogRequest(context);
                ExecutePipelineContributors(context);
                LogResponse(context);
            }
            catch (Exception ex)
            {
                // Any exception lands here, including the one thrown for Abort. The response log
                // is then skipped, and the client gets a 500 with an empty body.
                Log.Warn("Error during pipeline",
                    ex);
                context.Response.SetErrorResponse(500,
                    "Internal Server Error",
                    String.Empty);
            }
        }

        private void LogResponse(ICommunicationContext context)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(String.Format("(Id: {0}) Response: Status Code:{1}, Response Text:{2}",
                    context.Id,
                    context.Response.StatusCode,
                    context.Response.ResponseText));
        }

        private void LogRequest(ICommunicationContext context)
        {
            if (Log.IsDebugEnabled)
                Log.Debug(String.Format("(Id: {0}) Request: {1} {2} Client: {3}",
                    context.Id, context.Request.Method, context.Request.Path, context.Request.Client));
        }

        private void ExecutePipelineContributors(ICommunicationContext context)
        {
            PipelineContinuation comm = PipelineContinuation.Continue;
            // Once set, this stays true for the rest of the run, even if a later renderer returns
            // Continue.
            bool isRenderRequested = false;

            foreach (var c in contributors)
            {
                if (ShouldSkip(isRenderRequested, c))
                    continue;
                comm = c.Process(context);
                if (comm == PipelineContinuation.Continue)
                    continue;
                if (comm == PipelineContinuation.Abort)
                    throw new Exception("The pipeline was aborted.");

                if (comm == PipelineContinuation.RenderNow)
                {
                    // The contributor wants a renderer to run now.
                    isRenderRequested = true;
                }
            }
        }

        private bool ShouldSkip(bool isRenderRequested, IPipelineContributor c)
        {
            if (!isRenderRequested)
                return false;
            // Checks the contributor's runtime type, so a step whose class does not implement
            // IRenderer never runs after a RenderNow.
            return !typeof(IRenderer).IsAssignableFrom(c.GetType());
        }
    }
}
