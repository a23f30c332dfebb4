using System;
using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Common.Timers
{
    /// <summary>
    /// A timer that does not have a thread or timer associated with it.
    /// Calling Enabled will not make the timer do anything, it is up to the caller of this timer
    /// to call FireTick.
    /// </summary>
    public class ManualTimer : IPeldevioTimer
    {
        public void FireTick(object sender, EventArgs eventArgs)
        {
            if(Tick != null)
                Tick(sender, eventArgs);
        }
        public event EventHandler Tick;

        public int Interval { get; set; }
        public bool Enabled { get; set; }

        public void Dispose()
        {
        }
    }
}
