namespace Peldevio.ApplicationFramework.Interfaces.OpcUaClient
{
    /// <summary>
    /// Which member of <see cref="InternalAddressUnion"/> an address descriptor holds.
    /// </summary>
    public enum AddressMethodology
    {
        NodeIdAddressing = 0,
        PathBrowseNameAddressing = 1
    }
}
