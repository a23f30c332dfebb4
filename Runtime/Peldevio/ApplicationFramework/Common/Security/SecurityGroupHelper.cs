using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Security
{
    public static class SecurityGroupHelper
    {
        // turns on the bit for the given group.
        public static SecurityGroups FlagGroup(this SecurityGroups groups, SecurityGroups groupToFlag)
        {
            return groups | groupToFlag;
        }

        // turns off the bit for the given group.
        public static SecurityGroups UnflagGroup(SecurityGroups groups, SecurityGroups groupToUnflag)
        {
            return groups & (groupToUnflag ^ (SecurityGroups)int.MaxValue);
        }

        /// <summary>
        /// Checks to see if any of the specified groups were flagged.
        /// </summary>
        /// <returns>True if any of the groups were flagged</returns>
        public static bool IsAnyGroupFlagged(this SecurityGroups groups, SecurityGroups groupsToCheck)
        {
            return (groups & groupsToCheck) != 0;
        }       
    }
}
