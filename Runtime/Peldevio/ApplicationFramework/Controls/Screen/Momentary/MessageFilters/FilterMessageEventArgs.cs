/*
 * Carries one filtered message to event handlers; the message is set in the constructor and cannot
 * be replaced from outside the class.
 */
using System;
using Peldevio.ApplicationFramework.Common.MessageFilter;

namespace Peldevio.ApplicationFramework.Controls.Screen.Momentary.MessageFilters
{
    public class FilterMessageEventArgs : EventArgs
    {
        public FilterMessageEventArgs(FilterMessage message)
        {
            Message = message;
        }

        public FilterMessage Message { get; private set; }
    }
}
