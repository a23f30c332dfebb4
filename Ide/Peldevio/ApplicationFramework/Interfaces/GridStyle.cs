namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the alignment grid.
    /// </summary>
    public enum GridStyle
    {
        /// <summary>
        /// GridStyle none
        /// </summary>
        None,
        /// <summary>
        /// GridStyle lines
        /// </summary>
        Lines,
        /// <summary>
        /// GridStyle dots
        /// </summary>
        Dots
    }
}
