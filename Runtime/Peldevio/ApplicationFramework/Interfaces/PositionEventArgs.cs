using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A screen position in pixels; the parameterless form stands at 0, 0.
    /// </summary>
    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs()
        {
        }

        public PositionEventArgs(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; private set; }

        public int Y { get; private set; }
    }
}
