/*
 * Declares access to the known terminals as a list or observable collection, where
 * includeLegacyTerminals defaults to false, and each terminal's file name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITerminalManager
    {
        IList<ITerminal> GetTerminalList(bool includeLegacyTerminals = false);
        ObservableCollection<ITerminal> GetTerminalCollection(bool includeLegacyTerminals = false);
        string GetTerminalFileName(ITerminal terminal);
    }
}
