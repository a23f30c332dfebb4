/*
 * Declares bindings to the Toolhelp snapshot functions in toolhelp.dll, with their flag constants
 * and sequential structures, plus two managed entry classes that build and parse raw entry
 * buffers. A caller creates a snapshot with CreateToolhelp32Snapshot and a TH32CS flag set. It
 * walks the snapshot with a First call, then repeats Next on the same entry until a call returns
 * false, and releases the handle with CloseToolhelp32Snapshot. The byte[] overloads pair with
 * ProcessEntry32 and ModuleEntry32: ToByteArray gives a zeroed buffer with its size field filled,
 * and the byte[] constructor reads the filled buffer back into fields.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Utilities;

public static class Toolhelp32
{
    #region ToolHelp32
	/// <summary>
	/// Snapshot selection flags are separate bits, so they combine with OR into the dwFlags
	/// argument of CreateToolhelp32Snapshot.
	/// </summary>
	public const uint TH32CS_SNAPHEAPLIST = 0x00000001;
	public const uint TH32CS_SNAPPROCESS = 0x00000002;
	public const uint TH32CS_SNAPTHREAD = 0x00000004;
	public const uint TH32CS_SNAPMODULE = 0x00000008;
	public const uint TH32CS_SNAPMODULE32 = 0x00000010;
	/// <summary>
	/// Equals 0x0F (1 | 2 | 4 | 8); TH32CS_SNAPMODULE32 (0x10) is not part of it and must be ORed
	/// in separately.
	/// </summary>
	public const uint TH32CS_SNAPALL = (TH32CS_SNAPHEAPLIST | TH32CS_SNAPPROCESS | TH32CS_SNAPTHREAD | TH32CS_SNAPMODULE);
	public const uint TH32CS_INHERIT = 0x80000000;
	/// <summary>
	/// HF32 values describe a heap in HEAPLIST32.dwFlags, while the LF32 values below describe a
	/// block in HEAPENTRY32.dwFlags.
	/// </summary>
	public const uint HF32_DEFAULT = 1;
	public const uint HF32_SHARED = 2;
	public const uint LF32_FIXED = 0x00000001;
	public const uint LF32_FREE = 0x00000002;
	public const uint LF32_MOVEABLE = 0x00000004;
	public const uint LF32_DECOMMIT = 0x00000008;
	public const uint LF32_BIGBLOCK = 0x00000010;

	/// <summary>
	/// Handle value -1, which CreateToolhelp32Snapshot returns when it fails; compare the result
	/// with it before walking the snapshot.
	/// </summary>
	public static System.IntPtr INVALID_HANDLE_VALUE = new System.IntPtr(-1);

	/// <summary>The Win32 BOOL true the byte[] overloads below return on success.</summary>
	public const int TRUE = 1;

	[StructLayout(LayoutKind.Sequential)]
	public struct HEAPLIST32
	{
		/// <summary>
		/// dwSize must hold the structure's byte size before Heap32ListFirst fills the structure.
		/// </summary>
		public uint dwSize;
		public uint th32ProcessID;
		public uint th32HeapID;
		public uint dwFlags;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct HEAPENTRY32
	{
		public uint dwSize;
		public System.IntPtr hHandle;
		public uint dwAddress;
		public uint dwBlockSize;
		public uint dwFlags;
		public uint dwLockCount;
		public uint dwResvd;
		public uint th32ProcessID;
		public uint th32HeapID;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct MODULEENTRY32
	{
		public uint dwSize;
		public uint th32ModuleID;
		public uint th32ProcessID;
		public uint GlblcntUsage;
		public uint ProccntUsage;
		/// <summary>
		/// Pointer-sized, so the offsets of every later field depend on the bitness of the running
		/// process.
		/// </summary>
		public System.IntPtr modBaseAddr;
		public uint modBaseSize;
		public System.IntPtr hModule;
		public string szModule;
		public string szExePath;
	}
    /// <summary>
    /// CharSet.Unicode makes the string fields marshal as UTF-16, matching the W-suffixed functions
    /// that take this structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct MODULEENTRY32W
    {
        public uint dwSize;
        public uint th32ModuleID;
        public uint th32ProcessID;
        public uint GlblcntUsage;
        public uint ProccntUsage;
        public System.IntPtr modBaseAddr;
        public uint modBaseSize;
        public System.IntPtr hModule;
        public string szModule;
        public string szExePath;
    }

    [StructLayout(LayoutKind.Sequential)]
	public struct PROCESSENTRY32
	{
		public uint dwSize;
		public uint cntUsage;
		public uint th32ProcessID;
		public uint th32DefaultHeapID;
		public uint th32ModuleID;
		public uint cntThreads;
		public uint th32ParentProcessID;
		public int pcPriClassBase;
		public uint dwFlags;
		public string szExeFile;
	}

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PROCESSENTRY32W
    {
        public uint dwSize;
        public uint cntUsage;
        public uint th32ProcessID;
        /// <summary>
        /// Pointer-sized here, unlike the uint in PROCESSENTRY32, so the two layouts differ in a
        /// 64-bit process.
        /// </summary>
        public System.UIntPtr th32DefaultHeapID;
        public uint th32ModuleID;
        public uint cntThreads;
        public uint th32ParentProcessID;
        public int pcPriClassBase;
        public uint dwFlags;
        public string szExeFile;
    }

    [StructLayout(LayoutKind.Sequential)]
	public struct THREADENTRY32
	{
		public uint dwSize;
		public uint cntUsage;
		public uint th32ThreadID;
		public uint th32OwnerProcessID;
		public int tpBasePri;
		public int tpDeltaPri;
		public uint dwFlags;
	}

	/// <summary>
	/// Returns the handle that every walk function below takes, or INVALID_HANDLE_VALUE on failure;
	/// th32ProcessID selects the process for heap and module snapshots.
	/// </summary>
	[DllImport("toolhelp.dll")]
	public static extern System.IntPtr CreateToolhelp32Snapshot(uint dwFlags,uint th32ProcessID);

	/// <summary>
	/// SetLastError lets Marshal.GetLastWin32Error report why the call failed; the imports without
	/// it give no usable error code.
	/// </summary>
	[DllImport("toolhelp.dll", SetLastError = true)]
	public static extern bool CloseToolhelp32Snapshot(System.IntPtr hHeapSnapshot);

	[DllImport("toolhelp.dll")]
	public static extern bool Heap32ListFirst(System.IntPtr hSnapshot,ref HEAPLIST32 lphl);

	[DllImport("toolhelp.dll")]
	public static extern bool Heap32ListNext(System.IntPtr hSnapshot,ref HEAPLIST32 lphl);

	/// <summary>
	/// Takes the process and heap IDs from a HEAPLIST32 filled by Heap32ListFirst or
	/// Heap32ListNext, so the block walk nests inside the heap-list walk.
	/// </summary>
	[DllImport("toolhelp.dll")]
	public static extern bool Heap32First(System.IntPtr hSnapshot,ref HEAPENTRY32 lphe,uint th32ProcessID, uint th32HeapID);

	[DllImport("toolhelp.dll")]
	public static extern bool Heap32Next(System.IntPtr hSnapshot,ref HEAPENTRY32 lphe);

	/// <summary>
	/// lpBuffer must point to at least cbRead bytes of unmanaged memory, and lpNumberOfBytesRead is
	/// a pointer that receives the byte count.
	/// </summary>
	[DllImport("toolhelp.dll")]
	public static extern bool Toolhelp32ReadProcessMemory(uint th32ProcessID,System.IntPtr lpBaseAddress,System.IntPtr lpBuffer,uint cbRead,System.IntPtr lpNumberOfBytesRead);

    [DllImport("toolhelp.dll")]
    public static extern bool Process32FirstW(System.IntPtr hSnapshot, ref PROCESSENTRY32W lppe);

    [DllImport("toolhelp.dll")]
    public static extern bool Process32NextW(System.IntPtr hSnapshot, ref PROCESSENTRY32W lppe);

    [DllImport("toolhelp.dll")]
	public static extern bool Process32First(System.IntPtr hSnapshot,ref PROCESSENTRY32 lppe);

	[DllImport("toolhelp.dll")]
	public static extern bool Process32Next(System.IntPtr hSnapshot,ref PROCESSENTRY32 lppe);

	/// <summary>
	/// These raw-buffer overloads return the native BOOL as an int, so compare the result with
	/// TRUE; pass the array from ProcessEntry32.ToByteArray and parse it with the byte[]
	/// constructor.
	/// </summary>
	[DllImport("toolhelp.dll")]
	public static extern int Process32First(System.IntPtr handle, byte[] pe);

	[DllImport("toolhelp.dll")]
	public static extern int Process32Next(System.IntPtr handle, byte[] pe);

	[DllImport("toolhelp.dll", SetLastError = true)]
	public static extern bool Thread32First(System.IntPtr hSnapshot, ref THREADENTRY32 lpte);

	[DllImport("toolhelp.dll")]
	public static extern bool Thread32Next(System.IntPtr hSnapshot, ref THREADENTRY32 lpte);

    [DllImport("toolhelp.dll")]
    public static extern bool Module32FirstW(System.IntPtr hSnapshot, ref MODULEENTRY32W lpme);

    [DllImport("toolhelp.dll")]
    public static extern bool Module32NextW(System.IntPtr hSnapshot, ref MODULEENTRY32W lpme);

    [DllImport("toolhelp.dll")]
	public static extern bool Module32First(System.IntPtr hSnapshot,ref MODULEENTRY32 lpme);

	[DllImport("toolhelp.dll")]
	public static extern bool Module32Next(System.IntPtr hSnapshot,ref MODULEENTRY32 lpme);

	/// <summary>
	/// Same raw-buffer pattern, here paired with ModuleEntry32; being internal, only this assembly
	/// can call them.
	/// </summary>
	[DllImport("toolhelp.dll",SetLastError=true)]
	internal static extern int Module32First(System.IntPtr hSnapshot, byte[] lpme);

	[DllImport("toolhelp.dll", SetLastError = true)]
	internal static extern int Module32Next(System.IntPtr hSnapshot, byte[] lpme);
	#endregion
    #region ProcessEntry32

    /// <summary>
    /// Managed copy of a process entry read from a flat byte buffer at fixed offsets; it also
    /// carries two fields after szExeFile that PROCESSENTRY32 does not have.
    /// </summary>
    public class ProcessEntry32 : BaseEntry32
    {
        /// <summary>
        /// Each numeric field is four bytes, so the offsets step by 4 from 0x00 up to 0x20.
        /// </summary>
        private const int dwSize_UINT4_OFFSET       = 0x00;
        private const int cntUsage_UINT4_OFFSET     = 0x04;
        private const int th32ProcessID_UINT4_OFFSET = 0x08;
        private const int th32DefaultHeapID_UINT4_OFFSET    = 0x0c;
        private const int th32ModuleID_UINT4_OFFSET    = 0x10;
        private const int cntThreads_UINT4_OFFSET = 0x14;
        private const int th32ParentProcessID_UINT4_OFFSET = 0x18;
        private const int pcPriClassBase_UINT4_OFFSET       = 0x1c;
        private const int dwFlags_UINT4_OFFSET              = 0x20;

        /// <summary>
        /// szExeFile holds 260 two-byte characters starting at 0x24 (36).
        /// </summary>
        private const int szExeFile_CHAR260_OFFSET =  0x24;

        private const int Process32Entry_kchar_MAX_PATH_SIZE = 260;

        /// <summary>
        /// 0x24 + 260 * 2 = 36 + 520 = 556 (0x22C), the first byte after the name.
        /// </summary>
        private const int Process32_MEMORY_BASE_UINT4_OFFSET = szExeFile_CHAR260_OFFSET + (Process32Entry_kchar_MAX_PATH_SIZE * 2);
        private const int Process32_KEY_UINT4_OFFSET = Process32_MEMORY_BASE_UINT4_OFFSET + 4;
        /// <summary>
        /// 560 + 4 = 564 bytes, the length ToByteArray allocates and the value it writes into
        /// dwSize.
        /// </summary>
        private const int SIZE_OF_PROCESS32 = Process32_KEY_UINT4_OFFSET + 4;


		public uint dwSize;                     // The size of the structure
		public uint cntUsage;                   // This process's reference count, in the context of all processes in the system.
		public uint th32ProcessID;              // This process
		public uint th32DefaultHeapID;          // This process's default heap
		public uint th32ModuleID;               // This process's module ID
		public uint cntThreads;                 // The number of execution threads started by this process
		public uint th32ParentProcessID;        // This process's parent process
		public int pcPriClassBase;              // The base priority of any threads created by this process
		public uint dwFlags;                    // Reserved
		public string szExeFile;                // The module name of the executable file for the process

        public uint th32MemoryBase;              // Statistical information for memory usage of this process        
        public uint th32AccessKey;               // The key of the process


		/// <summary>
		/// Every byte is zero except dwSize at offset 0, which is set to 564 so the native call
		/// accepts the buffer.
		/// </summary>
		public override byte[] ToByteArray()
		{
			byte[] result = new byte[SIZE_OF_PROCESS32];
			SetUInt(result, dwSize_UINT4_OFFSET, SIZE_OF_PROCESS32);
			return result;

		}

        public ProcessEntry32()
        {
        }


        /// <summary>
        /// Each field is read from its own fixed offset, so the order of the reads does not matter;
        /// the buffer has to reach past offset 560 by four bytes to supply th32AccessKey.
        /// </summary>
        public ProcessEntry32(byte[] aData)
        {
            dwSize = GetUInt(aData, dwSize_UINT4_OFFSET);
            cntUsage = GetUInt(aData, cntUsage_UINT4_OFFSET);
            th32ProcessID = GetUInt(aData, th32ProcessID_UINT4_OFFSET);
            th32DefaultHeapID = GetUInt(aData, th32DefaultHeapID_UINT4_OFFSET);
            th32ModuleID = GetUInt(aData, th32ModuleID_UINT4_OFFSET);
            cntThreads = GetUInt(aData, cntThreads_UINT4_OFFSET);
            th32ParentProcessID = GetUInt(aData, th32ParentProcessID_UINT4_OFFSET);
            // The cast keeps the bit pattern, so 0xFFFFFFFF reads as -1.
            pcPriClassBase = (int)GetUInt(aData, pcPriClassBase_UINT4_OFFSET);
            th32AccessKey = GetUInt(aData, Process32_KEY_UINT4_OFFSET);
            szExeFile = GetString(aData, szExeFile_CHAR260_OFFSET, Process32Entry_kchar_MAX_PATH_SIZE);
            dwFlags=GetUInt(aData, dwFlags_UINT4_OFFSET);
            th32MemoryBase = GetUInt(aData, Process32_MEMORY_BASE_UINT4_OFFSET);


        }

    }
	#endregion

    #region ModuleEntry32

    /// <summary>
    /// Managed rendering of the native module entry structure.
    /// </summary>
    public class ModuleEntry32 : BaseEntry32
    {
        // constants for module entry structure
        private const int Mod32dwSize_offset = 0;        
        /// <summary>
        /// Lengths are counts of characters, since both string fields are read as Unicode.
        /// </summary>
        internal const int Mod32szModule_length = 260; /* MAX_PATH is defined as 260 */
        internal const int Mod32modFname_length = 161;

        /// <summary>
        /// Used both as the dwSize set by Initialize and as the length of the array from
        /// ToByteArray.
        /// </summary>
        private const int SIZE_OF_MODULE32 = 1076;

        /// <summary>
        /// dwSize
        /// </summary>
        public int dwSize;
        public int th32ModuleID;
        public int th32ProcessID;
        public int GlblcntUsage;
        public int ProccntUsage;
        public System.IntPtr modBaseAddr;
        public int modBaseSize;
        public System.IntPtr hModule;
        public string szModule;
        public string szExePath;
        public int dwFlags;

        /// <summary>
        /// Initializes the new instance of the ModuleEntry32 class.
        /// </summary>
        public ModuleEntry32()
        {
            // Sets dwSize to 1076 and clears the other fields, so a default instance already
            // reports the native size.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the ModuleEntry32 class and unpacks the source byte array.
        /// </summary>
        /// <param name="buff"></param>
        public ModuleEntry32(byte[] buff)
        {
            // Every reader takes this offset by reference, so the order of the calls below decides
            // which bytes each field gets; reordering them would shift every later field.
            int offset = 0;
            Initialize();
            dwSize = GetInt32FromByteArray(buff, ref offset);
            th32ModuleID = GetInt32FromByteArray(buff, ref offset);
            th32ProcessID = GetInt32FromByteArray(buff, ref offset);
            GlblcntUsage = GetInt32FromByteArray(buff, ref offset);
            ProccntUsage = GetInt32FromByteArray(buff, ref offset);
            modBaseAddr = GetIntPtrFromByteArray(buff, ref offset);
            modBaseSize = GetInt32FromByteArray(buff, ref offset);
            hModule = GetIntPtrFromByteArray(buff, ref offset);
            szModule = GetStringUnicodeFromByteArray(buff, ref offset, Mod32szModule_length);
            szExePath = GetStringUnicodeFromByteArray(buff, ref offset, Mod32modFname_length);
            dwFlags = GetInt32FromByteArray(buff, ref offset);
        }

        /// <summary>
        /// Resets every field, setting the strings to empty rather than null.
        /// </summary>
        private void Initialize()
        {
            dwSize = SIZE_OF_MODULE32;
            th32ModuleID = 0;
            th32ProcessID = 0;
            GlblcntUsage = 0;
            ProccntUsage = 0;
            modBaseAddr = System.IntPtr.Zero;
            modBaseSize = 0;
            hModule = System.IntPtr.Zero;
            szModule = "";
            szExePath = "";
            dwFlags = 0;
        }


        /// <summary>
        /// Produces an empty native buffer for the structure with its size field set.
        /// </summary>
        /// <returns></returns>
        public override byte[] ToByteArray()
		{
			byte[] result = new byte[SIZE_OF_MODULE32];
            SetUInt(result, Mod32dwSize_offset, SIZE_OF_MODULE32);              // MUST set source size!
            return result;
		}

        /// <summary>
        /// Override ToString so ListBox and other generic display controls will 
        /// render the module name by default.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return szModule;
        }
    }
	#endregion
}
