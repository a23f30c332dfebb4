/*
 * Static checks for contact fields. A blank or whitespace-only string counts as valid, and
 * anything else is trimmed and must match a pattern. Input must not be null, since Trim is called
 * on it.
 */
using System;
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.AddressBook
{
    public class AddressBookValidationHelper
    {
        public static bool ValidatePhoneNumber(string phoneNumber)
        {
            if (phoneNumber.Trim() != "")
            {
                if (Regex.Match(phoneNumber.Trim(), ".@.").Success)
                {
                    return false;
                }
                // Needs 00 or + followed by digits, _ or -: "+49-30" and "0030" match, "030 12"
                // does not.
                return Regex.Match(phoneNumber.Trim(), @"^(00|\+)[0-9_-]+$").Success;            
            }

            return true;
        }

        public static bool ValidateEmailAddress(string emailAddress)
        {
            if (emailAddress.Trim() != "")
            {
                if (emailAddress.Trim().IndexOf("@@") != -1)
                {
                    return false;
                }
                else
                {
                    return Regex.Match(emailAddress.Trim(), @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$").Success;                
                }
            }

            return true;
        }

    }
}
