using System.Collections.Generic;
using System.IO;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
	/// <summary>
	/// The named strings the tag monitor formats: IDS_FILEPATH joins a folder ({0}) and a file name ({1}).
	/// A name the table does not hold comes back as it was given.
	/// </summary>
	public static class GlobalStringTable
	{
		private static readonly IDictionary<string, string> Strings = new Dictionary<string, string>
		{
			{ "IDS_FILEPATH", "{0}" + Path.DirectorySeparatorChar + "{1}" }
		};

		public static string GetString(string id)
		{
			string value;
			return Strings.TryGetValue(id, out value) ? value : id;
		}
	}
}
