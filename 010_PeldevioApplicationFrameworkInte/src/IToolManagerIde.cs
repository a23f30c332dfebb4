using System;
using System.Collections.Generic;
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Starts and stops the IDE's tools and keeps the ExitCode given when it shuts down.
    /// </summary>
    public interface IToolManagerIde
    {
        /// <summary>
        /// Starts the tools without waiting. ToolInitialized and OnToolAdded report progress.
        /// </summary>
        void BeginStart();
        void Stop();
        ExitCode ExitCode { get; set; }
        event EventHandler OnToolAdded;
        event EventHandler ToolInitialized;
        IList<ITool> Tools { get; }
    }
}
