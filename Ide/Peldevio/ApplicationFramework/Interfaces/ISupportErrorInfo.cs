namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provide aliases with the possibility to give more information for user if an error occurs.
    /// </summary>
    public interface ISupportErrorInfo
    {
        /// <summary>
        /// Additional information for an error
        /// </summary>
        string[] ErrorInfo { get; }
    }
}
