/*
 * Exports a tool that, when its services are registered, creates a TerminalManager and publishes
 * it to the rest of the IDE, wrapped in a TerminalManagerService, under the
 * ITerminalManagerService contract.
 */
using System.Diagnostics.CodeAnalysis;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.Service;
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.Tools.Terminal
{
    [Export(typeof(ITool))]
    public class TerminalManagerTool : ToolBase
    {
        private ITerminalManager terminalManager;

        /// <summary>
        /// Constructor
        /// </summary>
        public TerminalManagerTool()
        {
            Name = "TerminalManagerTool";
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This code is from the previous implementation and needs to be verified.")]
        protected override void RegisterServices()
        {
            base.RegisterServices();

            // The parameterless constructor obtains the feature security service lazily from the
            // service container, so that service is not resolved here.
            terminalManager = new TerminalManager();

            var terminalManagerService = new TerminalManagerService(terminalManager);

            RegisterService<ITerminalManagerService>(terminalManagerService);
        }
    }
}
