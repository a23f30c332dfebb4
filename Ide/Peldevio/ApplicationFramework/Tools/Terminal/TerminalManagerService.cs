using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Terminal
{
    /// <summary>
    /// Service providing interaction with IProjectManager compiler project objects to derived classes
    /// </summary>
    public class TerminalManagerService : ITerminalManagerService
    {
        /// <summary>
        /// All calls are passed straight to this manager, so caching and filtering follow its
        /// rules.
        /// </summary>
        private readonly ITerminalManager manager;
        /// <summary>
        /// Terminal manager service Constructor
        /// </summary>
        public TerminalManagerService(ITerminalManager terminalManager)
        {
            manager = terminalManager;
        }

        #region ITerminalManagerService Members

        /// <summary>
        /// Gets the IList Project Target for the compiler project
        /// </summary>
        /// <returns>IList ProtjectTarget List of supported targets</returns>
        protected IList<ITerminal> GetTerminalList(bool includeLegacyTerminals)
        {
            // The flag picks between the full list and the one without deprecated or disabled
            // experimental terminals.
            return manager.GetTerminalList(includeLegacyTerminals);
        }

        /// <summary>
        /// Gets the Observable Terminal Collection.
        /// </summary>
        /// <returns>Terminal Collection</returns>
        protected ObservableCollection<ITerminal> GetTerminalCollection(bool includeLegacyTerminals)
        {
            return manager.GetTerminalCollection(includeLegacyTerminals);
        }

        /// <summary>
        /// Gets the name of the current terminal file.
        /// </summary>
        /// <param name="selectedTerminal">Selected terminal</param>
        /// <returns>Current terminal file name</returns>
        private string TerminalManagerGetTerminalFileName(ITerminal selectedTerminal)
        {
            // Gives an empty string when the terminal is not the concrete Terminal type.
            return manager.GetTerminalFileName(selectedTerminal);
        }

        #endregion

        #region ITerminalManagerService Explicit Members

        IList<ITerminal> ITerminalManagerService.GetTerminalList(bool includeLegacyTerminals)
        {
            return GetTerminalList(includeLegacyTerminals);
        }

        ObservableCollection<ITerminal> ITerminalManagerService.GetTerminalCollection(bool includeLegacyTerminals)
        {
            return GetTerminalCollection(includeLegacyTerminals);
        }

        string ITerminalManagerService.GetTerminalFileName(ITerminal selectedTerminal)
        {
            return TerminalManagerGetTerminalFileName(selectedTerminal);
        }

        #endregion
    }
}
