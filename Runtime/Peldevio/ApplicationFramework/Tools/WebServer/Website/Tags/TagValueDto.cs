/*
 * Holds just a tag name and its value.
 */
namespace Peldevio.ApplicationFramework.Tools.WebServer.Website.Tags
{
	public class TagValueDto
	{
		public string name { get; set; }
		public object value { get; set; }
	}
}
