using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The security groups as flags, one bit a group. A project's groups are read from its
    /// security file by name or by number; 0 means no group.
    /// </summary>
    [Flags]
    public enum SecurityGroups
    {
        None = 0,
        NoGroups = None,
        NoneSelected = None,
        Undefined = None,
        UnKnown = None,
        Administrators = 1,

        /// <summary>Every group: the mask the security manager refuses as a group of its own.</summary>
        All = int.MaxValue,

        /// <summary>
        /// The second flag: the default engineer group the security designer seeds after the
        /// first one; the seeded administrator account belongs to it.
        /// </summary>
        Engineer = 2
    }
}
