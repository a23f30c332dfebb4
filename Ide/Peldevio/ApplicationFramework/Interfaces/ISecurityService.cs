using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Provides security information and operations for the core. 
    /// </summary>
    public interface ISecurityService : ISecurityServiceCF
    {
        #region Methods

        /// <summary>
        /// Adds the group to the groups.
        /// </summary>
        /// <param name="securityGroup">The security group.</param>
        bool AddGroup(ISecurityGroup securityGroup);

        /// <summary>
        /// Removes the group from groups.
        /// </summary>
        /// <param name="securityGroup">The security group.</param>
        bool RemoveGroup(ISecurityGroup securityGroup);

        #endregion Methods
    }
}
