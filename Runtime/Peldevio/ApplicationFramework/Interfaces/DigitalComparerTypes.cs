using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Digital comparison enumeration
    /// </summary>
    public enum DigitalComparerTypes
    {
        /// <summary>
        /// Rising Edge
        /// </summary>
        [EnumDisplayName("RisingEdgeDigitalComparerTypes")]
        RisingEdge = 0,
        /// <summary>
        /// FallignEdge
        /// </summary>
        [EnumDisplayName("FallingEdgeDigitalComparerTypes")]
        FallingEdge = 1
    }
}
