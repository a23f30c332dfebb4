/*
 * Takes one snapshot of memory statistics from GlobalMemoryStatus in coredll.dll when an instance
 * is built. It exposes the figures through read-only properties and a formatted ToString. The
 * values never refresh, so current figures need a new instance. MemoryInfo turns byte counts into
 * the short text that ToString prints.
 */
using System;
using Microsoft.WindowsCE.Forms;

using System.Runtime.InteropServices;
namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// CF Sistem Bilgileri
    /// </summary>
    public class SystemInfo
    {
        [DllImport("coredll.dll", SetLastError = true)]
        private static extern void GlobalMemoryStatus(ref MEMORYSTATUS lpBuffer);
        #region Constructor

        public SystemInfo()
        {
            MEMORYSTATUS memstatus = new MEMORYSTATUS();

            // Any exception from the native call, such as the library being missing, is swallowed.
            // The struct then keeps its default zeros, so every property reads 0.
            try
            {
                GlobalMemoryStatus(ref memstatus);
            }
            catch(Exception)
            {
            }
            

            // Only five of the struct's fields are copied; the page file figures are read but not
            // exposed.
            availablePhysicalMemory = memstatus.dwAvailPhys;
            availableVirtualMemory = memstatus.dwAvailVirtual;
            memoryLoad = memstatus.dwMemoryLoad;
            totalPhysicalMemory = memstatus.dwTotalPhys;
            totalVirtualMemory = memstatus.dwTotalVirtual;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Kullanılabilir fiziksel bellek boyutu
        /// </summary>
        public uint AvailablePhysicalMemory
        {
            get { return availablePhysicalMemory; }
        }
        private readonly uint availablePhysicalMemory;

        /// <summary>
        /// Kullanılabilir sanal bellek boyutu (Byte olarak)
        /// </summary>
        public uint AvailableVirtualMemory
        {
            get { return availableVirtualMemory; }
        }
        private readonly uint availableVirtualMemory;

        /// <summary>
        /// Kullanılan bellek yüzdesi
        /// </summary>
        public uint MemoryLoad
        {
            get { return memoryLoad; }
        }
        private readonly uint memoryLoad;

        /// <summary>
        /// Toplam fiziksel hafıza boyutu (Byte olarak)
        /// </summary>
        public uint TotalPhysicalMemory
        {
            get { return totalPhysicalMemory; }
        }
        private readonly uint totalPhysicalMemory;

        /// <summary>
        /// Toplam sanal hafıza boyutu (Byte olarak)
        /// </summary>
        public uint TotalVirtualMemory
        {
            get { return totalVirtualMemory; }
        }
        private readonly uint totalVirtualMemory;

        #endregion
        #region Methods
        /// <summary>
        /// Byte miktarını KB/MB'ye çevirir.
        /// </summary>
        private string MemoryInfo(uint memory)
        {
            string tag = String.Empty;

            // Only one division is done, and it truncates: 512 gives "512 B", 1536 gives "1 KB"
            // and 2,097,152 gives "2048 KB".
            if (memory >= 1024)
            {
                memory /= 1024;
                tag = "K";
            }

            return String.Format("{0} {1}B", memory, tag);
        }
        #endregion

        #region Framework Generated Code

        /// <summary>
        /// String görünüm
        /// </summary>
        /// <returns>String miras</returns>
        override public string ToString()
        {
            System.Text.StringBuilder output = new System.Text.StringBuilder();

            output.AppendLine(String.Format("Available Physical Memory : {0}", MemoryInfo(AvailablePhysicalMemory)));
            output.AppendLine(String.Format("Available Virtual Memory  : {0}", MemoryInfo(AvailableVirtualMemory)));
            // The memory load is shown as a percentage with the sign in front, such as %45, and
            // does not go through MemoryInfo.
            output.AppendLine(String.Format("Memory Load               : %{0}", MemoryLoad));
            output.AppendLine(String.Format("Total Physical Memory     : {0}", MemoryInfo(TotalPhysicalMemory)));
            output.AppendLine(String.Format("Total Virtual Memory      : {0}", MemoryInfo(TotalVirtualMemory)));

            return output.ToString();
        }
        /// <summary>
        /// Sequential layout keeps the fields in declaration order, so the marshaler lines them up
        /// with the native structure. Reordering, removing or retyping a field would shift every
        /// value read after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUS
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public uint dwTotalPhys;
            public uint dwAvailPhys;
            public uint dwTotalPageFile;
            public uint dwAvailPageFile;
            public uint dwTotalVirtual;
            public uint dwAvailVirtual;
        }

        #endregion
    }

}
