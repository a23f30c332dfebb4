using Peldevio.ApplicationFramework.Tools.AddressBook;
using Xunit;

namespace Tests.AddressBook
{
    public class PhoneNumberValidationTests
    {
        [Fact]
        public void APhoneNumberIsTakenOnlyWhenItStartsWith00OrPlusAndHoldsOnlyDigits()
        {
            Assert.True(AddressBookValidationHelper.ValidatePhoneNumber("0046701234567"));
            Assert.True(AddressBookValidationHelper.ValidatePhoneNumber("+46-70-1234567"));
            Assert.False(AddressBookValidationHelper.ValidatePhoneNumber("46701234567"));
            Assert.False(AddressBookValidationHelper.ValidatePhoneNumber("call 0046701234567"));
            Assert.False(AddressBookValidationHelper.ValidatePhoneNumber("+4670 ext"));
        }
    }
}
