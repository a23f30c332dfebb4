/*
 * Supplies the base converter with the GlobalDataItemMapping properties that match constructor
 * arguments, so a serialized mapping is rebuilt by passing those property values to a constructor.
 */
using System.Collections.Generic;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Tools.OpcClient.Converters;
using Peldevio.ApplicationFramework.Tools.PropertySheet;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Model.TypeConverters
{
    public class GlobalDataItemMappingTypeConverter : PropertiesToCtorArgsTypeConverter<GlobalDataItemMapping>
    {
        /// <summary>
        /// The property is looked up by the name PropertyHelper takes from the lambda;
        /// Type.GetProperty returns null if no public property has that name.
        /// </summary>
        protected override IEnumerable<PropertyInfo> GetPropertiesInfosThatAreArgumentsInAConstructor()
        {
            // TypeName is the only property the converter passes back into a constructor.
            yield return typeof(GlobalDataItemMapping).GetProperty(PropertyHelper.GetName<GlobalDataItemMapping>(item => item.TypeName));
        }
    }
}
