/*
 * Checks that no file or directory path under a project folder, searched recursively, exceeds 260
 * characters. On failure it builds an error message that also says how many characters to shorten
 * by when the longest excess is known.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
	internal class LongFilePathsValidator : ILongFilePathsValidator
	{
		private readonly IFilesProvider _filesProvider;

		public LongFilePathsValidator()
			: this(new FilesProvider())
		{
		}

		internal LongFilePathsValidator(IFilesProvider filesProvider)
		{
			_filesProvider = filesProvider;
		}

		public bool Validate(string projectPath, out string error)
		{
			int decreaseLength;
			// A true result means every path fits within the limit.
			bool allPathsFit = ContainsLongFilePaths(projectPath, out decreaseLength);
			if (!allPathsFit)
			{
				error = TextsIde.ProjectTooDeep;
				// Zero occurs when enumeration threw PathTooLongException, so only the general
				// message is returned.
				if (decreaseLength > 0)
				{
					error = error + "\r\n" + string.Format(TextsIde.DecreasePath, decreaseLength);
					return allPathsFit;
				}
			}
			else
			{
				error = null;
			}
			return allPathsFit;
		}

		private bool ContainsLongFilePaths(string projectPath, out int decreaseLength)
		{
			if (projectPath == null)
			{
				throw new ArgumentNullException("projectPath");
			}
			int longestPathLength = 0;
			try
			{
				// Entries are enumerated lazily, so a PathTooLongException raised partway through
				// the walk is caught below.
				foreach (string entry in _filesProvider.GetFileSystemEntries(projectPath))
				{
					if (entry.Length > 260)
					{
						if (entry.Length > longestPathLength)
						{
							longestPathLength = entry.Length;
						}
					}
				}
			}
			catch (PathTooLongException)
			{
				decreaseLength = 0;
				return false;
			}
			if (longestPathLength > 0)
			{
				// For example, a longest path of 275 characters gives 15.
				decreaseLength = longestPathLength - 260;
				return false;
			}
			decreaseLength = 0;
			return true;
		}

		private class FilesProvider : IFilesProvider
		{
			public IEnumerable<string> GetFileSystemEntries(string path)
			{
				return Directory.EnumerateFileSystemEntries(path, "*", SearchOption.AllDirectories);
			}
		}
	}
}
