namespace Peldevio.ApplicationFramework.SignatureInterfaces.Data
{
    /// <summary>
    /// Describes the address of a tag in its controller.
    /// </summary>
    public interface IAddressDescriptor
    {
        /// <summary>
        /// The address as the controller driver takes it, with the given separator.
        /// </summary>
        string GetIxControlAddress(char separator);

        string DisplayAddress { get; }

        string UniqueIdentifier { get; }
    }
}
