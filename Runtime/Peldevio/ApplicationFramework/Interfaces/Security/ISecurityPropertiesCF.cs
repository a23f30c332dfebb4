namespace Peldevio.ApplicationFramework.Interfaces.Security
{
    /// <summary>
    /// The security groups an object requires; SecurityGroupsRequired holds the same groups as
    /// text, as the security service writes them.
    /// </summary>
    public interface ISecurityPropertiesCF
    {
        string SecurityGroupsRequired { get; set; }

        SecurityGroups SecurityGroups { get; set; }

        /// <summary>
        /// Writes SecurityGroups back into SecurityGroupsRequired.
        /// </summary>
        void UpdateSecurityGroupsRequired();
    }
}
