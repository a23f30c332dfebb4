namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Indicate the region combine mode
    /// </summary>
    public enum CombineRgnStyles
    {
        /// <summary>
        /// RGN_AND
        /// </summary>
        RGN_AND = 1,

        /// <summary>
        /// RGN_OR
        /// </summary>
        RGN_OR = 2,
        
        /// <summary>
        /// RGN_XOR
        /// </summary>
        RGN_XOR = 3,
        
        /// <summary>
        /// RGN_DIFF
        /// </summary>
        RGN_DIFF = 4,

        /// <summary>
        /// RGN_AND
        /// </summary>
        AND = RGN_AND,

        /// <summary>
        /// RGN_OR
        /// </summary>
        OR = RGN_OR,

        /// <summary>
        /// RGN_XOR
        /// </summary>
        XOR = RGN_XOR,
        
        /// <summary>
        /// RGN_COPY
        /// </summary>
        RGN_COPY = 5,
        
        /// <summary>
        /// RGN_MIN
        /// </summary>
        RGN_MIN = 1,
        
        /// <summary>
        /// RGN_MAX = 5
        /// </summary>
        RGN_MAX = 5,
    }
}
