namespace Core.Api.RuntimeRequirement
{
    /// <summary>
    /// A part of the project (controllers, OPC UA server or client, ...) that needs serial ports,
    /// server ports, reverse proxies or certificates on the panel the project runs on.
    /// </summary>
    public interface IRuntimeRequirementsProvider
    {
        /// <summary>The name the build's conflict reports give this provider.</summary>
        string Name { get; }

        RuntimeRequirements GetRuntimeRequirements();
    }
}
