namespace Peldevio.ApplicationFramework.Tools.AddressBook.Validation
{
    /// <summary>
    /// The alarm distributor whose routes the address book validator checks.
    /// </summary>
    internal static class IdSecondsFeature
    {
        /// <summary>
        /// The alarm distributor's name in the global reference service, the one it is instantiated
        /// under at runtime (AlarmDistributorServer's DesignerRuntimeInstantiation).
        /// </summary>
        public const string Name = "AlarmDistributor";
    }
}
