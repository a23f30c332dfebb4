using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Provides event-driven begin and end states.
    /// </summary>
    public class BeginEndState
    {
        /// <summary>
        /// Nesting depth of Begin calls. Each Begin must be matched by one End.
        /// </summary>
        private int _activeCount = 0;

        /// <summary>
        /// Occurs when the begin/end state has transitioned from inactive to active.
        /// </summary>
        public event EventHandler EnterActiveState;

        /// <summary>
        /// Occurs when the begin/end state has transitioned from active to inactive.
        /// </summary>
        public event EventHandler LeaveActiveState;

        /// <summary>
        /// Creates a new BeginEndState object.
        /// </summary>
        public BeginEndState()
        {
        }

        /// <summary>
        /// Signals entry into an active state.
        /// </summary>
        public void Begin()
        {
            // Only the first of several nested Begin calls raises EnterActiveState. Inner calls
            // only deepen the count.
            ++_activeCount;
            if (_activeCount == 1)
            {
                if (EnterActiveState != null)
                    EnterActiveState(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Signals exit from an active state.
        /// </summary>
        public void End()
        {
            // An End without a matching Begin drives the count below zero. The next Begin then
            // leaves it at zero and raises no event.
            --_activeCount;
            // Only the End that closes the outermost Begin raises LeaveActiveState.
            if (_activeCount == 0)
            {
                if (LeaveActiveState != null)
                    LeaveActiveState(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets whether or not the BeginEndState is active.
        /// </summary>
        public bool IsActive
        {
            get { return _activeCount > 0; }
        }
    }
}
