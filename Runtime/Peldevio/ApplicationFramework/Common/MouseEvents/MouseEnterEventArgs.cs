using System;

namespace Peldevio.ApplicationFramework.Common.MouseEvents
{
    /// <summary>
    /// Encapsulates the information that is needed when the mouse enter event is fired
    /// </summary>
    public class MouseEnterEventArgs : EventArgs
    {
    }
}
