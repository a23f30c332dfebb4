using System;
using System.Text;
using System.Runtime.InteropServices;
using SpecialFolder = System.Environment.SpecialFolder;

namespace Peldevio.ApplicationFramework.Common.Constants
{

	/// <summary>
	/// provides access to some special folders of the environment.
	/// </summary>
	public static class EnvironmentFolders
	{
		/// <summary>
		/// Get the path to the fonts folder (c:\windows\fonts)
		/// </summary>
		public static string Fonts
		{
			get
			{
				return GetPath(SpecialFolder.Fonts);
			}
		}

		private static string GetPath(SpecialFolder folder)
		{
			// 260 characters matches MAX_PATH, the buffer size SHGetFolderPath expects.
			var path = new StringBuilder(260);
			// The return code is ignored. On failure the buffer is likely to stay empty, and an
			// empty string is returned.
			SHGetFolderPath(IntPtr.Zero, (int)folder, IntPtr.Zero, 0, path);

			return path.ToString();
		}

		// This method calls the shfolder.dll to access the windows special folders
		[DllImport("shfolder.dll", CharSet=CharSet.Auto)] 
		static extern int SHGetFolderPath (IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder lpszPath);
	}
}
