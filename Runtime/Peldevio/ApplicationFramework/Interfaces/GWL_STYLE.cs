namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Get/SetWindowLong Unicode
    /// </summary>
    public enum GWL_STYLE
    {
        /// <summary>
        /// Extended Style
        /// </summary>
        EXSTYLE = -20,

        /// <summary>
        /// Application Instance Handle
        /// </summary>
        HINSTANCE = -6,

        /// <summary>
        /// Owner Window Handle
        /// </summary>
        HWNDPARENT = -8,

        /// <summary>
        /// Window id
        /// </summary>
        ID = -12,

        /// <summary>
        /// Window Style
        /// </summary>
        STYLE = -16,

        /// <summary>
        /// Application defined data associated with THIS Window
        /// </summary>
        USERDATA = -21,

        /// <summary>
        /// CallProc address
        /// </summary>
        WNDPROC = -4,
        GWL_EXSTYLE = EXSTYLE,
        GWL_HWNDPARENT = HWNDPARENT,
        WS_STYLE = STYLE,
        GWL_STYLE = STYLE
    }
}
