namespace Peldevio.ApplicationFramework.Common.Graphics.Logic
{
    /// <summary>
    /// Some definitions of angles for light and shadow created from LightAngle degrees in type.
    /// </summary>
    public enum LightAngle
    {
        /// <summary>
        /// Light source coming from "none", i.e. no light and no shadow.
        /// </summary>
        None = 0,

        /// <summary>
        /// Light and shadow coming from UpperLeft
        /// </summary>
        UpperLeft = 135,

        /// <summary>
        /// Light and shadow coming from LowerRight
        /// </summary>
        LowerRight = 315,

        /// <summary>
        /// The name the generated screens use for LowerRight
        /// </summary>
        BottomRight = LowerRight,

        /// <summary>
        /// Light from the top (the angles count counterclockwise from the right), as the bevel effect converter names it
        /// </summary>
        North = 90,

        /// <summary>
        /// The name the bevel effect converter uses for UpperLeft
        /// </summary>
        Northwest = UpperLeft
    }
}
