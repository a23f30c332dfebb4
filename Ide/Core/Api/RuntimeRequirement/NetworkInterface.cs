namespace Core.Api.RuntimeRequirement
{
    /// <summary>The panel's network interfaces a server port can be bound to.</summary>
    public enum NetworkInterface
    {
        eth0,
    }
}
