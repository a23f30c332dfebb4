/*
 * Names the node id properties whose values become constructor arguments during type conversion.
 * Concrete converters are provided for string and Numeric identifiers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Peldevio.ApplicationFramework.Tools.OpcClient.Converters;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    public abstract class OpcUaStringNodeIdTypeConverter<OPCUANODEID, T> : PropertiesToCtorArgsTypeConverter<OPCUANODEID>
        where OPCUANODEID : OpcUaNodeId<T>
    {
        protected override IEnumerable<PropertyInfo> GetPropertiesInfosThatAreArgumentsInAConstructor()
        {
            // The order follows the OpcUaNodeId constructor parameters: prefix, then identifier,
            // then browse name.
            yield return typeof(OPCUANODEID).GetProperty("NameSpacePrefix");
            yield return typeof(OPCUANODEID).GetProperty("Identifier");
            yield return typeof(OPCUANODEID).GetProperty("BrowseName");
        }

        protected OpcUaStringNodeIdTypeConverter()
        {
        }
    }

    public class OpcUaStringNodeIdTypeConverter : OpcUaStringNodeIdTypeConverter<OpcUaStringNodeID, string>
    {
    }

    public class OpcUaNumericNodeIdTypeConverter : OpcUaStringNodeIdTypeConverter<OpcUaNumericNodeID, Numeric>
    {
    }
}
