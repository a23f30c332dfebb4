/*
 * Address book contact as a component with an ID, first and last name, email address and phone
 * number.
 */
using System.ComponentModel;
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IContact : IComponent, IProtectableItem, IPublic, IProjectGuid
    {
        int ContactID { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string EmailAddress { get; set; }
        string PhoneNumber { get; set; }
    }
}
