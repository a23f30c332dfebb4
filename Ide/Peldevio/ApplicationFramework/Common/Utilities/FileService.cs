using System;
using Microsoft.Win32;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Service for using different file dialogs from the UI
	/// </summary>    
	public class FileService
	{
		/// <summary>
		/// Opens a file dialog. Returns the file name.
		/// </summary>
		/// <param name="defaultExtension">Default file extension</param>
		/// <returns>Path to the file</returns>
		public virtual string OpenFileDialog(String defaultExtension)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			if (dialog.ShowDialog() == true)
			{
				// CheckFileExists and DefaultExt are set after the dialog has closed, so they do
				// not affect what the user can pick.
				dialog.CheckFileExists = true;
			}
			else
			{
				// Cancelling or closing the dialog returns an empty string, never null.
				return string.Empty;
			}
			dialog.DefaultExt = defaultExtension;

			return dialog.FileName;
		}
	}
}
