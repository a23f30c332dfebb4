/*
 * Container for an array of alias instances, which stays null until assigned.
 */
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Common.Alias.Entities
{
	public class AliasInstancesCF
	{
		public AliasInstanceCF[] Instances { get; set; }

		public AliasInstancesCF()
		{
        }
    }
}
