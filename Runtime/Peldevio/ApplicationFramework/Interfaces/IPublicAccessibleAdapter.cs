namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface is only used in the IDE.
    /// </summary>
    public interface IPublicAccessibleAdapter
    {
        /// <summary>
        /// Read-only; a caller cannot change the flag through this interface.
        /// </summary>
        bool IsPublicAccessible { get; }
    }
}
