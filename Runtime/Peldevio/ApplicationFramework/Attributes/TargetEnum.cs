using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Enum that defines the platform that can be targeted
    /// </summary>
    public enum TargetEnum
    {
        /// <summary>
        /// Targets Windows
        /// </summary>
        Windows,     // must be the first arguments because old projects where saved with Id 1 = Windows    
        /// <summary>
        /// Targets WindowsCE
        /// </summary>
        WindowsCE,   
    }
}
