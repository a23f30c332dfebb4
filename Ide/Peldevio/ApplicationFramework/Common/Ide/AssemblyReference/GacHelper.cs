/*
 * Asks the native fusion assembly cache whether a named assembly is installed in the global
 * assembly cache. IsAssemblyInGac gets an IAssemblyCache through CreateAssemblyCache and passes a
 * preallocated AssemblyInfo to QueryAssemblyInfo. It reports the assembly as present only when
 * that call returns a zero HRESULT, and turns a failed cache creation into an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
    public static class GacHelper
	{
		[DllImport("fusion.dll")]
		private static extern IntPtr CreateAssemblyCache(out IAssemblyCache ppAsmCache, int reserved);

		private struct AssemblyInfo
		{
			private readonly int _cbAssemblyInfo;
			private readonly int _assemblyFlags;
			private readonly long _assemblySizeInKB;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string currentAssemblyPath;
			public int cchBuf;
		}

		/// <summary>
		/// Calls go through the COM vtable by slot, so these methods must stay in this declared
		/// order; PreserveSig makes each one return its HRESULT as an IntPtr.
		/// </summary>
		[ComImport, Guid("e707dcde-d1cd-11d2-bab9-00c04f8eceae"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		private interface IAssemblyCache
		{
			[PreserveSig]
			IntPtr UninstallAssembly(
				uint dwFlags,
				[MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName,
				IntPtr pvReserved,
				out uint pulDisposition);

			[PreserveSig]
			IntPtr QueryAssemblyInfo(
				int dwFlags,
				[MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName,
				ref GacHelper.AssemblyInfo pAsmInfo);

			[PreserveSig]
			IntPtr CreateAssemblyCacheItem(
				uint dwFlags,
				IntPtr pvReserved,
				out IntPtr ppAsmItem,
				[MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);

			[PreserveSig]
			IntPtr CreateAssemblyScavenger(out object ppAsmScavenger);

			[PreserveSig]
			IntPtr InstallAssembly(
				uint dwFlags,
				[MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath,
				IntPtr pvReserved);
		}

		public static bool IsAssemblyInGac(string assemblyName)
		{
			AssemblyInfo assemblyInfo = new AssemblyInfo();
			assemblyInfo.cchBuf = 1024;
			// cchBuf gives the native side the capacity, in characters, of the 1024-character path
			// buffer allocated here.
			assemblyInfo.currentAssemblyPath = new string('\0', assemblyInfo.cchBuf);

            IntPtr assemblyCachePointer = CreateAssemblyCache(out IAssemblyCache assemblyCache, 0);
			if (assemblyCachePointer == IntPtr.Zero)
			{
				assemblyCachePointer = assemblyCache.QueryAssemblyInfo(1, assemblyName, ref assemblyInfo);

				// Any nonzero result is reported as not installed instead of being thrown.
				if (assemblyCachePointer != IntPtr.Zero)
					return false;

				return true;
			}

            // ThrowExceptionForHR throws only for negative HRESULTs, so a nonzero success code
            // from cache creation falls through to false.
            Marshal.ThrowExceptionForHR(assemblyCachePointer.ToInt32());
			return false;
		}

	}
}
