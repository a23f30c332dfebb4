/*
 * A named alias instance holding an array of name/value pairs, plus the constant name of the
 * default instance.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Common.Alias.Entities
{
	public class AliasInstanceCF
	{
		public const string DefaultInstanceName = "Default";

		public AliasInstanceCF()
		{
		}

		public string Name { get; set; }

		public AliasValueCF[] Values { get; set; }
	}
}
