namespace Peldevio.ApplicationFramework.Tools.Wizards.CreateNewProjectWizard
{
	using System;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Windows.Forms;

	/// <summary>
	/// The shell's folder browser, started at a shell location. Started at the network
	/// neighbourhood it picks a computer: DirectoryPath is then the computer's name, since a
	/// computer has no file system path.
	/// </summary>
	internal sealed class FolderBrowser
	{
		/// <summary>
		/// Shell locations the browser can start at (their CSIDL numbers).
		/// </summary>
		public enum FolderID
		{
			NetworkNeighborhood = 0x0012,
		}

		private const int MAX_PATH = 260;
		private const uint BIF_RETURNONLYFSDIRS = 0x0001;
		private const uint BIF_BROWSEFORCOMPUTER = 0x1000;

		public FolderID StartLocation { get; set; }

		public string DirectoryPath { get; private set; }

		public DialogResult ShowDialog()
		{
			IntPtr root;
			if (SHGetSpecialFolderLocation(IntPtr.Zero, (int)StartLocation, out root) != 0)
			{
				root = IntPtr.Zero;
			}

			var displayName = new StringBuilder(MAX_PATH);
			var info = new BROWSEINFO
			{
				hwndOwner = IntPtr.Zero,
				pidlRoot = root,
				pszDisplayName = displayName,
				ulFlags = StartLocation == FolderID.NetworkNeighborhood ? BIF_BROWSEFORCOMPUTER : BIF_RETURNONLYFSDIRS,
			};

			IntPtr picked = IntPtr.Zero;
			try
			{
				picked = SHBrowseForFolder(ref info);
				if (picked == IntPtr.Zero)
				{
					DirectoryPath = null;
					return DialogResult.Cancel;
				}

				var path = new StringBuilder(MAX_PATH);
				DirectoryPath = SHGetPathFromIDList(picked, path) && path.Length > 0 ? path.ToString() : displayName.ToString();
				return DialogResult.OK;
			}
			finally
			{
				if (picked != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(picked);
				}
				if (root != IntPtr.Zero)
				{
					Marshal.FreeCoTaskMem(root);
				}
			}
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct BROWSEINFO
		{
			public IntPtr hwndOwner;
			public IntPtr pidlRoot;
			public StringBuilder pszDisplayName;
			public string lpszTitle;
			public uint ulFlags;
			public IntPtr lpfn;
			public IntPtr lParam;
			public int iImage;
		}

		[DllImport("shell32.dll")]
		private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr SHBrowseForFolder(ref BROWSEINFO lpbi);

		[DllImport("shell32.dll", CharSet = CharSet.Unicode)]
		private static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder pszPath);
	}
}
