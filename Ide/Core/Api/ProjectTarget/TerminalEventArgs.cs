/*
 * Event data for TerminalChanged, carrying the terminal description that was just assigned, which
 * may be null.
 */
using System;

namespace Core.Api.ProjectTarget
{
    public class TerminalEventArgs : EventArgs
    {
        public ITerminalDescription TerminalDescription { get; private set; }

        public TerminalEventArgs(ITerminalDescription terminalDescription)
        {
            TerminalDescription = terminalDescription;
        }
    }
}
