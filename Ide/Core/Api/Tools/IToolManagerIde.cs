/*
 * Tool host contract: BeginStart and Stop, an ExitCode, the ITool list, and events for added and
 * initialized tools and for composition exceptions.
 */
using System;
using System.Collections.Generic;

namespace Core.Api.Tools
{
    public interface IToolManagerIde
    {
        void BeginStart();
        void Stop();
        ExitCode ExitCode { get; set; }
        event EventHandler OnToolAdded;
        event EventHandler ToolInitialized;
        event EventHandler ToolRegisteredServices;
        event EventHandler<ExceptionEventArgs> OnCompositionException;
        IList<ITool> Tools { get; }
    }
}
