namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This interface exposes an item that has a display name (name)
    /// that can be changed and is used for display purposes
    /// and a unique name which can't be changed. It is used to hookup
    /// items such as VTClickables with macros and graphics
    /// off of this unique name.
    /// </summary>
    public interface IDisplayName
    {
        /// <summary>
        /// Gets the name which is used nd changed by the user for display purpsoes.
        /// </summary>
        string DisplayName { get;}
    }
}
