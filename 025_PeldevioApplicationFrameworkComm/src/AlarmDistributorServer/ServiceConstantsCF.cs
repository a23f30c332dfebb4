namespace Peldevio.ApplicationFramework.Common.AlarmDistributorServer
{
    /// <summary>
    /// Names under which the receivers find the project's objects in the global reference service.
    /// </summary>
    internal static class ServiceConstantsCF
    {
        /// <summary>
        /// The address book, as it is instantiated at runtime.
        /// </summary>
        public const string GlobalReferenceKeyAddressBook = Constants.ApplicationConstantsCF.AddressBookReferenceName;
    }
}
