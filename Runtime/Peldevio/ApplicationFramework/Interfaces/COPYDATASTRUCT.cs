using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Data structure for message 
    /// </summary>
	public struct COPYDATASTRUCT
	{
        /// <summary>
        /// cbData is the byte count of the block that lpData points to.
        /// </summary>
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
	}
 }
