using System;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
	/// <summary>
	/// An attribute that indicates the oldest compatible build the XML can be converted from.
	/// </summary>
	public class XmlConverterVersionAttribute : Attribute
	{
		/// <summary>
		/// An attribute that indicates the oldest compatible build the XML can be converted from.
		/// </summary>
		/// <param name="minVersion">The minimum version that the converter will upgrade from. This must be a string in a.b.c format.</param>
		public XmlConverterVersionAttribute(string minVersion)
		{
			// Version throws on null, an empty string, a malformed string or a negative component,
			// so a bad attribute argument fails when the attribute is read.
			this.MinVersion = new Version(minVersion);
		}

		/// <summary>
		/// Gets or sets the minimum version number the converter will upgrade from.
		/// </summary>
		public Version MinVersion { get; private set; }
	}
}
