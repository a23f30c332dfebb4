/*
 * Event data for a change of the active screen, carrying the screen name, an update time and an
 * optional screen id.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ActiveScreenChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Chains to the two-argument constructor with an update time of 0, and ScreenID stays
        /// null.
        /// </summary>
        public ActiveScreenChangedEventArgs(string screenName) : this(screenName, 0)
        {
        }

        public ActiveScreenChangedEventArgs(string screenName, long screenUpdateTime)
        {
            ScreenName = screenName;
            ScreenUpdateTime = screenUpdateTime;
        }

        /// <summary>
        /// Only this constructor sets ScreenID, and null is allowed.
        /// </summary>
        public ActiveScreenChangedEventArgs(string screenName, long screenUpdateTime, short? screenId)
            : this(screenName, screenUpdateTime)
        {
            ScreenID = screenId;
        }

        public string ScreenName { get; private set; }

        public long ScreenUpdateTime { get; private set; }

        public short? ScreenID { get; private set; }
    }
}
