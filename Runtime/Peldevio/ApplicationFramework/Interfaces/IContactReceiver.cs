/*
 * A receiver bound to a contact, with a check that the contact exists in the address book.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IContactReceiver : IReceiver
    {
        IContact Contact { get; }
        int ContactID { get; set; }
        string ContactFullName { get; set; }

        bool IsReceiverContactExistsInAddressBook();
    }
}
