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
        Engineer = 2,

        /// <summary>
        /// The older designer's security levels as its import names them ("Group" + level): level n is
        /// the n-th group the security designer seeds, one bit each from the first.
        /// </summary>
        Group1 = Administrators,
        Group2 = Engineer,
        Group3 = 1 << 2,
        Group4 = 1 << 3,
        Group5 = 1 << 4,
        Group6 = 1 << 5,
        Group7 = 1 << 6,
        Group8 = 1 << 7,
        Group9 = 1 << 8,
        Group10 = 1 << 9,
        Group11 = 1 << 10,
        Group12 = 1 << 11,
        Group13 = 1 << 12,
        Group14 = 1 << 13,
        Group15 = 1 << 14,
        Group16 = 1 << 15,
        Group17 = 1 << 16,
        Group18 = 1 << 17,
        Group19 = 1 << 18,
        Group20 = 1 << 19,
        Group21 = 1 << 20,
        Group22 = 1 << 21,
        Group23 = 1 << 22,
        Group24 = 1 << 23,
        Group25 = 1 << 24,
        Group26 = 1 << 25,
        Group27 = 1 << 26,
        Group28 = 1 << 27,
        Group29 = 1 << 28,
        Group30 = 1 << 29,
        Group31 = 1 << 30
    }
}
