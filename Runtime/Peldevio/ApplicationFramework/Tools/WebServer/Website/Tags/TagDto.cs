/*
 * Holds one tag's full details as filled by DtoFactory.ToTagDto; quality is a field, the rest are
 * properties.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags
{
	public class TagDto
	{
		public string description { get; set; }
		public string name { get; set; }
		public object value { get; set; }
		public string dataType { get; set; }
		public string quality;
		public IList<string> controllers { get; set; }
		public object initialValue { get; set; }
		public bool @readonly { get; set; }
	}
}
