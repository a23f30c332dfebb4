using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The types off comparisons which can be used to evaluate a command.
    /// </summary>
    public enum ComparerTypes
    {
        /// <summary>
        /// Check for equality
        /// </summary>
        [EnumDisplayName("EqualToComparerTypes")]
        EqualTo = 0,
        /// <summary>
        /// Less than
        /// </summary>
        [EnumDisplayName("LessThanComparerTypes")]
        LessThan = 1,
        /// <summary>
        /// Greater than
        /// </summary>
        [EnumDisplayName("GreaterThanComparerTypes")]
        GreaterThan = 2,
        /// <summary>
        /// Not equal to
        /// </summary>
        [EnumDisplayName("NotEqualToComparerTypes")]
        NotEqualTo = 3,
        /// <summary>
        /// Equal to or Less than
        /// </summary>
        [EnumDisplayName("EqualToLessThanComparerTypes")]
        EqualToLessThan = 4,
        /// <summary>
        /// Equal to or greater than
        /// </summary>
        [EnumDisplayName("EqualToGreaterThanComparerTypes")]
        EqualToGreaterThan = 5,
        /// <summary>
        /// Rising Edge
        /// </summary>
        [EnumDisplayName("RisingEdgeComparerTypes")]
        RisingEdge = 6,
        /// <summary>
        /// Falling Edge
        /// </summary>
        [EnumDisplayName("FallingEdgeComparerTypes")]
        FallingEdge = 7,
        /// <summary>
        /// Rate of change: the value rose since the last sample.
        /// </summary>
        RoC_Increase = 8,
        /// <summary>
        /// Rate of change: the value fell since the last sample.
        /// </summary>
        RoC_Decrease = 9
    }
}
