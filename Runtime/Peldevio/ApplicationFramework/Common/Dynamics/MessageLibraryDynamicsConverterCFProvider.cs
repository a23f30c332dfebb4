/*
 * Creates MessageLibraryDynamicsConverterCF instances for a message library group name and exposes
 * this through the provider interface.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using Core.Controls.Api.Bindings.PropertyBinders;

    using Interfaces.Dynamics;

    public class MessageLibraryDynamicsConverterCFProvider : IMessageLibraryDynamicsConverterCFProvider
    {
        // ****************************************************************************
        public IValueConverterCF CreateMessageLibraryDynamicsConverterCF(string messageLibraryGroupName)
        {
            // A null or empty name makes the constructor throw ArgumentNullException, so no
            // converter is returned for it.
            return new MessageLibraryDynamicsConverterCF(messageLibraryGroupName);
        }

        // ****************************************************************************
    }
}
