/*
 * The same contact fields as IContact, plus the project GUID as a settable property.
 */
using System;
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IContactBase
    {
        int ContactID { get; set; }
        string FirstName { get; set; }
        string LastName { get; set; }
        string EmailAddress { get; set; }
        string PhoneNumber { get; set; }
        Guid ProjectGuid { get; set; }
    }
}
