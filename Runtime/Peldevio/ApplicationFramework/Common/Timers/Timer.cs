using System;
using System.Drawing.Design;

namespace Peldevio.ApplicationFramework.Common.Timers
{
    /// <summary>
    /// A Windows Forms timer that implements IPeldevioTimer.
    /// </summary>
    public  class Timer : System.Windows.Forms.Timer, IPeldevioTimer
    {
        #region .  Constructors  .

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        public Timer()
        {
        }

        #endregion

        #region .  IPeldevioTimer Members  .

        event EventHandler Peldevio.ApplicationFramework.Common.Timers.IPeldevioTimer.Tick
        {
            add { Tick += value; }
            remove { Tick -= value; }
        }

        int Peldevio.ApplicationFramework.Common.Timers.IPeldevioTimer.Interval
        {
            get { return Interval; }
            set { Interval = value; }
        }

        #endregion
    }
}
