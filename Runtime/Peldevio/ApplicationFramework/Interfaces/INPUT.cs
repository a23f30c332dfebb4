using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Struct used to send keypressed into the system
    /// </summary>
    public struct INPUT
    {
        /// <summary>
        /// Type of input
        /// Mouse = 0
        /// Keyboard = 1
        /// Hardware = 2
        /// </summary>
        public uint type;

        /// <summary>
        /// Union type
        /// </summary>
        public InputUnion U;

        /// <summary>
        /// Size of the structure
        /// </summary>
        public static int Size
        {
            // Computed by the marshaller from the unmanaged layout, which includes the largest
            // union member; pass this as the element size when sending INPUT arrays.
            get { return Marshal.SizeOf(typeof(INPUT)); }
        }
    }
}
