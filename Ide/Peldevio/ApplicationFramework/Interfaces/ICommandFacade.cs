namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Gives name-based access to command properties, so callers can read and write values without
    /// knowing the concrete type.
    /// </summary>
    public interface ICommandFacade
    {
        /// <summary>
        /// Get the value of a property or a default value.
        /// </summary>
        /// <param name="propertyName">Name of property</param>
        /// <param name="defaultValue">Value to use if property is not found.</param>
        /// <returns>Value of property.</returns>
        object GetProperty(string propertyName, object defaultValue);

        /// <summary>
        /// Set new value for a property.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <param name="value">New value.</param>
        void SetProperty(string propertyName, object value);
    }
}
