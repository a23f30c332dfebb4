using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    /// <summary>
    /// Arguments to pass when the system logout timer timeout expires
    /// </summary>
    public class LogoutTimerExpiredEventArgs : EventArgs
    {
        // Member variable to track whether the 
        // event was cancelled or not.
        private bool m_Cancel = false;

        /// <summary>
        /// Gets and sets whether the event has been cancelled. 
        /// This property also uses a simple latch,
        /// if it's set to true it cannot be changed back to false.
        /// </summary>
        public bool Cancel
        {
            // Defaults to false, so the logout proceeds unless a handler cancels.
            get
            {
                return m_Cancel;
            }
            set
            {
                // The setter latches: once any handler sets true, later false assignments are
                // ignored, so one cancelling handler is enough.
                if (value == true && m_Cancel == false)
                {
                    m_Cancel = true;
                }
            }
        }
    }
}
