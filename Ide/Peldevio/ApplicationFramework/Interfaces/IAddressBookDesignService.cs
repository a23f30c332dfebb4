using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Raises PropertyChanged, for example so that views can react when AddressBookExists changes.
    /// </summary>
    public interface IAddressBookDesignService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the value indicating wether an addressbook exists in the project
        /// </summary>
        bool AddressBookExists { get; }

        /// <summary>
        /// Create the addressbook if it is missing when this service is invoked
        /// Create initial modules.
        /// </summary>
        void CreateAddressBook();

        /// <summary>
        /// Delete the address book if desired by the tool.
        /// </summary>
        void DeleteAddressBook();
    }
}
