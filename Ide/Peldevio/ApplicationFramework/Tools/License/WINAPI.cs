/*
 * Holds P/Invoke declarations for the kernel32 functions CreateFile, CloseHandle and
 * DeviceIoControl, plus the constants needed to open a device for reading and send it an IOCTL.
 * Handles are passed as 32-bit ints, and CreateFile returns INVALID_HANDLE_VALUE on failure.
 * SetLastError lets callers read the Win32 error with Marshal.GetLastWin32Error after a failed
 * call.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Tools.License
{
	public class WINAPI
	{
		/*******************Constants for CreateFile API******************/

		public const uint GENERIC_READ = 0x80000000;
		/// <summary>
		/// Creation disposition that makes CreateFile fail unless the file or device already
		/// exists.
		/// </summary>
		public const uint OPEN_EXISTING = 3;
		/// <summary>CTL_CODE(FILE_DEVICE_KEYBOARD, 104, METHOD_OUT_DIRECT, FILE_ANY_ACCESS): reads an input report from a HID device.</summary>
		public const uint IOCTL_HID_GET_INPUT_REPORT = 0x000B01A2;

		public const int INVALID_HANDLE_VALUE = -1;//Acc. to Microsoft it has to be = -1

		/*********************Declarations for CreateFile API***********************/
		#region DLLiMPORTCreateFile

		[DllImport("kernel32.dll",
			SetLastError = true,
			CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern int CreateFile(
		string lpFileName,
		UInt32 dwDesiredAccess,
		UInt32 dwShareMode,
		IntPtr lpSecurityAttributes,
		UInt32 dwCreationDisposition,
		UInt32 dwFlagsAndAttributes,
		IntPtr hTemplateFile);



		/*****************Declarations for CloseHandle API***************/
		[DllImport("kernel32.dll",
		EntryPoint = "CloseHandle",
		SetLastError = true)]
		public static extern bool CloseHandle
		(
		int hObject    // handle to object to close
		);

		/**************For DeviceIO API**********/
		[DllImport("kernel32.dll",
		EntryPoint = "DeviceIoControl",
		SetLastError = true,
		CharSet = CharSet.Auto,
		ExactSpelling = true)]
		public static extern bool DeviceIoControl(
			Int32 hDevice,
			UInt32 dwIoControlCode,
			ref PARAM_BIOS_READ inBuffer,
			UInt32 nInBufferSize,
			Byte[] outBuffer,
			UInt32 nOutBufferSize,
			out UInt32 bytesReturned,
			IntPtr lpOverlapped
			);
		/// <summary>
		/// Overload that takes a raw byte array as input, for control codes whose input is not a
		/// PARAM_BIOS_READ; both overloads bind to the same DeviceIoControl entry point.
		/// </summary>
		[DllImport("kernel32.dll",
		EntryPoint = "DeviceIoControl",
		SetLastError = true,
		CharSet = CharSet.Auto,
		ExactSpelling = true)]
		public static extern bool DeviceIoControl(
			Int32 hDevice,
			UInt32 dwIoControlCode,
			Byte[] inBuffer,
			UInt32 nInBufferSize,
			Byte[] outBuffer,
			UInt32 nOutBufferSize,
			out UInt32 bytesReturned,
			IntPtr lpOverlapped
			);
		#endregion
		/// <summary>
		/// Sequential layout marshals offset before size, in field order. The struct is passed by
		/// ref as the input buffer of the first DeviceIoControl overload.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 16)]
		public struct PARAM_BIOS_READ
		{
			public UInt16 offset;
			public UInt16 size;
		}
	}
}
