namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum RenderModes
    {
        /// <summary>
        /// None is 0, Background 1, and Foreground 2.
        /// </summary>
        None = 0,

        Background,

        Foreground,

        /// <summary>
        /// A template screen's default render mode.
        /// </summary>
        Rotating,

        /// <summary>
        /// A template laid out in the screen's flow (the screen window puts it at another z-index).
        /// </summary>
        FlowMode
    }
}
