namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The filters that decide which security groups and users the security designer shows.
    /// </summary>
    public interface ISecurityFilteringServiceIde
    {
        IFilterProvider<ISecurityGroup> SecurityGroupFilter { get; }

        IFilterProvider<ISecurityUser> SecurityUserFilter { get; }
    }
}
