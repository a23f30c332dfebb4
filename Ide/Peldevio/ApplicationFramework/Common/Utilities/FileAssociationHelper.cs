using System;
using Microsoft.Win32;
using System.IO;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// This class helps find a program associated with a given file.
	/// </summary>
	public class FileAssociationHelper
	{
		/// <summary>
		/// Returns the program associated with the file passed in.
		/// FileName may be the whole path or just the extension.
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static string GetAssociatedProgram(string fileName)
		{
			string[] myValue;
			string result;
			try
			{
				//get the file type registered for the extension
				string extensionName = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(fileName)).GetValue(string.Empty).ToString();

				//find open with (full path to application)
				myValue = Registry.ClassesRoot.OpenSubKey(string.Format(@"{0}\shell\open\command", extensionName)).GetValue(string.Empty).ToString().Split(',');

				//remove figures
				if (myValue[0].Trim().Length > 0)
				{
					// The open command is cut at the first comma and its "%1" placeholder removed,
					// leaving the program part of the command line.
					result = myValue[0].Replace("%1", string.Empty);
				}
				else
				{
					result = myValue[1].Replace("%1", string.Empty);
				}
			}
			catch
			{
				// Every failure, including an unknown extension or a command with no usable part,
				// yields an empty string rather than an exception.
				result = string.Empty;
			}

			return result;
		}
	}
}
