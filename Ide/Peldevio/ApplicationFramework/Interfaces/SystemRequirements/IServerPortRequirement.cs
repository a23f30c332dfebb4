namespace Peldevio.ApplicationFramework.Interfaces.SystemRequirements
{
    /// <summary>
    /// A server port the project needs on the panel: one port, or the range Number to EndOfRange.
    /// </summary>
    public interface IServerPortRequirement
    {
        int Number { get; set; }

        int? EndOfRange { get; set; }

        /// <summary>
        /// The protocol the port is opened for (the manifest's port requirement names it).
        /// </summary>
        Userland.Packaging.Metadata.NetworkPortProtocol NetworkProtocol { get; }
    }
}
