/*
 * Lists assemblies in the global assembly cache through the native fusion API. The constructor
 * builds a fusion enumerator, optionally filtered by a display name. Callers then call
 * GetNextAssembly repeatedly, one name object per call, until it returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
	[ComVisible(false)]
	internal class AssemblyCacheEnumerator
	{
		internal AssemblyCacheEnumerator(string assemblyName)
		{
			IAssemblyName nameObject = null;
			var result = 0;
			// A null or empty name leaves nameObject null, so the enumerator covers the whole
			// cache unfiltered.
			if (!String.IsNullOrEmpty(assemblyName))
				result = CreateAssemblyNameObject(out nameObject, assemblyName, CreateAssemblyNameObjectFlags.CANOF_PARSE_DISPLAY_NAME, IntPtr.Zero);
			// A failed parse skips enumerator creation and its HRESULT is thrown below.
			if (result >= 0)
				result = CreateAssemblyEnum(out assemblyEnum, IntPtr.Zero, nameObject, AssemblyCacheFlags.GAC, IntPtr.Zero);
			if (result < 0)
				Marshal.ThrowExceptionForHR(result);
		}

		internal IAssemblyName GetNextAssembly()
		{
			var result = 0;
			IAssemblyName nameObject = null;
			// The flag latches after the end, so later calls return null without calling the
			// native enumerator.
			if (finished) return null;
			result = assemblyEnum.GetNextAssembly(IntPtr.Zero, out nameObject, 0);
			if (result < 0)
				Marshal.ThrowExceptionForHR(result);
			if (nameObject != null)
				return nameObject;
			finished = true;
			return null;
		}

		private readonly IAssemblyEnum assemblyEnum;
		private bool finished;

		#region External Interop

		[DllImport("fusion.dll")]
		internal static extern int CreateAssemblyEnum(
			out IAssemblyEnum pEnum,
			IntPtr pUnkReserved,
			IAssemblyName pName,
			AssemblyCacheFlags flags,
			IntPtr pvReserved);

		[DllImport("fusion.dll")]
		internal static extern int CreateAssemblyNameObject(
			out IAssemblyName ppAssemblyNameObj,
			[MarshalAs(UnmanagedType.LPWStr)] String szAssemblyName,
			CreateAssemblyNameObjectFlags flags,
			IntPtr pvReserved);

		#endregion
	}
}
