using Core.Api.Event;
using System;

namespace Core.Api.Tools
{
    /// <summary>
    /// Loads plug-in tools from GetToolsPath, wires them up, and then starts and stops them.
    /// </summary>
    public interface IToolManager
    {
        /// <summary>
        /// Starts the tool manager
        /// </summary>
        void Start();

        /// <summary>
        /// Stops the tool manager
        /// </summary>
        void Stop();

        /// <summary>
        /// Stops only the stoppable tools
        /// </summary>
        void StopStoppable();

        string GetToolsPath();

        void LoadTools();

        ExitCode ExitCode { get; set; }

        event EventHandler OnToolAdded;

        event EventHandler ToolInitialized;

        event EventHandler ToolRegisteredServices;

        event EventHandler<EventArgs<string>> OnLoadTools;

        event EventHandler<EventArgs<string>> OnInitTools;

        /// <summary>
        /// Raised when a tool fails during wiring, passing the exception along.
        /// </summary>
        event EventHandler<EventArgs<Exception>> ErrorOnToolWireUp;

        event EventHandler<EventArgs<string>> OnRunTools;

        event EventHandler<EventArgs<string>> OnStopTools;

        /// <summary>
        /// Tells whether the manager runs inside the runtime rather than the design tool.
        /// </summary>
        bool Runtime { get; }
    }
}
