namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Actions to take when error occurs
    /// </summary>
    public enum ErrorAction
    {
        /// <summary>
        /// Throw exception
        /// </summary>
        Throw,

        /// <summary>
        /// Skip to next value
        /// </summary>
        Skip,

        /// <summary>
        /// Abort the command
        /// </summary>
        Abort
    }
}
