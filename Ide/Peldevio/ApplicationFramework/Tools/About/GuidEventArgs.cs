namespace Peldevio.ApplicationFramework.Tools.About
{
    using System;

    /// <summary>
    /// Names the feature that was added or removed.
    /// </summary>
    public class GuidEventArgs : EventArgs
    {
        public GuidEventArgs(Guid guid)
        {
            this.Guid = guid;
        }

        public Guid Guid { get; private set; }
    }
}
