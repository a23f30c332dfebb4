/*
 * Holds a copy of one Toolhelp32 heap entry, taking its address, size, flags, handle, heap id and
 * process id in the constructor. Every setter is private, so the values stay fixed after
 * construction.
 */
namespace Peldevio.ApplicationFramework.Common.Utilities
{
	public class HeapInfo
    {
		public uint Address
		{
			get
			{
				return mAddress;
			}
		}

		public uint BlockSize
		{
			get
			{
				return mBlockSize;
			}
		}

		public uint Flags
		{
			get
			{
				return mFlags;
			}
		}

		public nint Handle
		{
			get { return hHandle; }
			private set { hHandle = value; }
		}

		public uint HeapID
		{
			get { return th32HeapID; }
			private set { th32HeapID = value; }
		}

		public uint ProcessID
		{
			get { return th32ProcessID; }
			private set { th32ProcessID = value; }
		}

		public HeapInfo(Toolhelp32.HEAPENTRY32 heapEntry)
        {
			mAddress = heapEntry.dwAddress;
			HeapID = heapEntry.th32HeapID;
			ProcessID = heapEntry.th32ProcessID;
			mFlags = heapEntry.dwFlags;
			mBlockSize = heapEntry.dwBlockSize;
			Handle = heapEntry.hHandle;
		}

		public override string ToString()
        {
			// Values print in decimal: address 4096, size 32 and flags 1 give "4096\t32\t1".
			return Address.ToString() + "\t" + BlockSize.ToString() + "\t" + Flags.ToString();
        }

		readonly private uint mAddress;
		readonly private uint mBlockSize;
		readonly private uint mFlags;
		private nint hHandle;
		private uint th32HeapID;
		private uint th32ProcessID;
    }
}
