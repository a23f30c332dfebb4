/*
 * Supplies the base converter with one property of StructuredTagInstanceMapping,
 * StructuredTagInstances, as the value matched to constructor arguments.
 */
using Peldevio.ApplicationFramework.Tools.OpcClient.Converters;
using System.Collections.Generic;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Model.TypeConverters
{
	public class StructuredTagInstanceMappingTypeConverter : PropertiesToCtorArgsTypeConverter<StructuredTagInstanceMapping>
	{
		protected override IEnumerable<PropertyInfo> GetPropertiesInfosThatAreArgumentsInAConstructor()
		{
			// The lookup is by name, so renaming the property makes GetProperty return null.
			yield return typeof (StructuredTagInstanceMapping).GetProperty("StructuredTagInstances");
		}
	}
}
