namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    /// <summary>
    /// Direcion
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// Right
        /// </summary>
        Right,

        /// <summary>
        /// Left
        /// </summary>
        Left,

        /// <summary>
        /// Up
        /// </summary>
        Up,

        /// <summary>
        /// Down
        /// </summary>
        Down
    }
}
