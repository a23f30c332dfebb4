using System;

namespace Peldevio.ApplicationFramework.Common.MouseEvents
{
    /// <summary>
    /// Encapsulates the information that is needed when the mouse leave event is fired
    /// </summary>
    public class MouseLeaveEventArgs : EventArgs
    {
    }
}
