using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// Extension methods for the <see cref="SecurityGroups"/>
    /// </summary>
    public static class SecurityGroupsExtensions
    {
        /// <summary>
        /// Returns true if <paramref name="user"/> is a member of <paramref name="securityGroups"/>, or if no security groups have been set.
        /// </summary>
        /// <param name="securityGroups">The target security groups</param>
        /// <param name="user">The user whose security is in question</param>
        /// <returns>True if <see cref="SecurityGroups"/> = <see cref="SecurityGroups.NoneSelected"/> or if <paramref name="user"/> is a member of any of <paramref name="securityGroups"/></returns>
        public static bool IsAccessGranted(this SecurityGroups securityGroups, ISecurityUser user)
        {
            // Blank/nonexisting security group should allow access to all
            if (securityGroups == SecurityGroups.NoneSelected)
            {
                // NoneSelected grants access even when the user is null.
                return true;
            }

            // Without a user, access to selected groups is never granted
            else if (user == null)
            {
                // Any selected group denies an absent user before BelongsToGroup is called, so
                // that call never receives null.
                return false;
            }

            // If BelongsToGroup is true, then the user should be given access
            else
            {
                // Whether membership in any one of several combined groups is enough is decided by
                // BelongsToGroup.
                return user.BelongsToGroup(securityGroups);
            }
        }
    }
}
