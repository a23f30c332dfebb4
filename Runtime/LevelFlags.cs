/*
 * Level flags where Full (3) combines Basic (1) and Extended (2).
 */
using System;
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags")]
[Flags]
internal enum LevelFlags {
    Basic = 1,
    /// <summary>
    /// Same value as Basic.
    /// </summary>
    Default = 1,
    Extended = 2,
    Full = 3
}
