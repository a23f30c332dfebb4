namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    /// <summary>
    /// Enumeration of snap line types.
    /// </summary>
    public enum SnapLineStyles
    {
        /// <summary>
        /// Left snap line type.
        /// </summary>
        Left,

        /// <summary>
        /// Padding left snap line type.
        /// </summary>
        PaddingLeft,

        /// <summary>
        /// Right snap line type.
        /// </summary>
        Right,

        /// <summary>
        /// Padding right snap line type.
        /// </summary>
        PaddingRight,

        /// <summary>
        /// Top snap line type.
        /// </summary>
        Top,

        /// <summary>
        /// Padding top snap line type.
        /// </summary>
        PaddingTop,

        /// <summary>
        /// Bottom snap line type.
        /// </summary>
        Bottom,

        /// <summary>
        /// Padding bottom snap line type.
        /// </summary>
        PaddingBottom,

        /// <summary>
        /// Horizontal center of page line type.
        /// </summary>
        HorizontalCenter
    }
}
