using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Counter class for the number of GDI handles used by the process.
	/// </summary>
	public class GDIHandleCounter : IDisposable
	{
		/// <summary>
		/// The name and startingCount are stored but not read anywhere in this class.
		/// </summary>
		private readonly string name;
		private const int GR_GDIOBJECTS = 0;
		private const int GR_USEROBJECTS = 1;
		private readonly int startingCount = 0;

		/// <summary>
		/// Creates the counter and records the current handle count.
		/// </summary>
		/// <param name="name"></param>
		public GDIHandleCounter(string name)
		{
			this.name = name;
			// The count is taken once at construction so a later reading can be compared with it.
			startingCount = GetGuiResources();
		}

		private int GetGuiResources()
		{
			//Gets the number of GDI objects in use by the current process.
			IntPtr hProc = Process.GetCurrentProcess().Handle;
			// If no process handle is available the count is reported as zero.
			if (hProc != IntPtr.Zero)
			{
				return GetGuiResources(hProc, GR_GDIOBJECTS);
			}
			return 0;
		}

		[DllImport("User32", EntryPoint = "GetGuiResources", ExactSpelling = true,
			CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		static extern int GetGuiResources(IntPtr hProc, int uiFlags);

		public void Dispose()
		{
			GetGuiResources();
		}
	}
}
