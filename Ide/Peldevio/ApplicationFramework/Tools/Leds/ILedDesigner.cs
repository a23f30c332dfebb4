/*
 * Internal root designer contract that reports, as a string, a change between two terminals.
 */
using System.ComponentModel.Design;

using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Leds
{
    internal interface ILedDesigner : IDesignerBase, IRootDesigner
    {
        string TerminalChanged(ITerminal terminal, ITerminal terminal2);
    }
}
