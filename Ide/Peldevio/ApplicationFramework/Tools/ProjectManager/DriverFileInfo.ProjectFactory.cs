using System;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The driver file values the project factory's driver check reads that no other member holds.
    /// No code shows their attribute names or marker values, so they stand as the members are named.
    /// </summary>
    internal partial class DriverFileInfo
    {
        /// <summary>
        /// A serial port entry, not a controller driver.
        /// </summary>
        public bool IsComPort => string.Equals(ProductName, "ComPort", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A TCP entry, not a controller driver.
        /// </summary>
        public bool IsTcpForKoop => string.Equals(ProductName, "TcpForKoop", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The ProgID of the corresponding driver of the other (2.x) generation.
        /// </summary>
        public string corresponding2xProgId => GetAttributes(nameof(corresponding2xProgId)).FirstOrDefault()?.Value;
    }
}
