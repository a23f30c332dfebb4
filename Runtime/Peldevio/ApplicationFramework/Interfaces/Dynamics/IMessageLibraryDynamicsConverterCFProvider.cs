using Core.Controls.Api.Bindings.PropertyBinders;

namespace Peldevio.ApplicationFramework.Interfaces.Dynamics
{
    /// <summary>
    /// Message library converter provider.
    /// </summary>
    public interface IMessageLibraryDynamicsConverterCFProvider
    {
        /// <summary>
        /// Create message library dynamics converter.
        /// </summary>
        /// <param name="messageLibraryGroupName">A message library group name associated with message library dynamics converter.</param>
        /// <returns>Message library dynamics converter.</returns>
        IValueConverterCF CreateMessageLibraryDynamicsConverterCF(string messageLibraryGroupName);
    }
}
