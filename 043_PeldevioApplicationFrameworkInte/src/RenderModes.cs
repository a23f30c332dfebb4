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

        // The screen item's name for the default render mode.
        Repeat = Rotating,
        // A screen drawn below its template (the template in front), and one drawn between its template and the screen above.
        Bottom = Foreground,
        Middle = Background
    }
}
