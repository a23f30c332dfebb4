/*
 * Holds file names in a list that starts empty rather than null.
 */
using System.Collections.Generic;

internal class FileListState : ModelBase
{
	public IList<string> FileNames { get; set; }

	public FileListState()
	{
		FileNames = new List<string>();
	}
}
