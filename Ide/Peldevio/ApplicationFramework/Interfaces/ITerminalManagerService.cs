/*
 * Declares the same three members as ITerminalManager as a separate service contract: terminal
 * list, observable collection and a terminal's file name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITerminalManagerService
    {
        IList<ITerminal> GetTerminalList(bool includeLegacyTerminals = false);
        ObservableCollection<ITerminal> GetTerminalCollection(bool includeLegacyTerminals = false);
        string GetTerminalFileName(ITerminal terminal);
    }
}
