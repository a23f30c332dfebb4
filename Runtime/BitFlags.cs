/*
 * Combinable single-bit flags, each member one power of two.
 */
using System;
using System.Diagnostics.CodeAnalysis;

[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags")]
[Flags]
internal enum BitFlags {
    /// <summary>
    /// 7 = 1|2|4, so BitEight (8) is not included.
    /// </summary>
    AllBits = 7,
    BitOne = 1,
    BitTwo = 2,
    BitFour = 4,
    BitEight = 8
}
