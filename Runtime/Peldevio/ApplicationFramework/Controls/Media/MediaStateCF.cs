namespace Peldevio.ApplicationFramework.Controls.Media
{
    /// <summary>
    /// Describes the current state of the media file
    /// </summary>
    public enum MediaStateCF
    {
        /// <summary>
        /// None means no media state is set yet.
        /// </summary>
        None,
        Playing,
        Paused,
        Stopped
    }
}
