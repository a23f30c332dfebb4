/*
 * Indexes every alias value once, at construction, by instance name and then by value name, and
 * answers lookups from that index. An unknown instance and an unknown value throw different
 * exceptions, so callers can tell which name failed.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Alias.Entities;

namespace Peldevio.ApplicationFramework.Common.Alias
{
    public class AliasLookup
    {
        private readonly Dictionary<string, Dictionary<string, AliasValueCF>> m_dictionary = new Dictionary<string, Dictionary<string, AliasValueCF>>();

        public AliasLookup(AliasInstancesCF allInstances)
        {
            foreach (var instance in allInstances.Instances)
            {
                // ToDictionary throws on two values with the same name in one instance, and Add
                // throws on a repeated instance name. Either duplicate makes the constructor fail.
                // Both keys use the default case-sensitive string comparison.
                Dictionary<string, AliasValueCF> propertyValues = instance.Values.ToDictionary(c => c.Name);

                m_dictionary.Add(instance.Name, propertyValues);
            }
        }

        public AliasValueCF GetValue(string instanceName, string propertyName)
        {
            Dictionary<string, AliasValueCF> propertyValues;

            if (!m_dictionary.TryGetValue(instanceName, out propertyValues))
                throw new AliasInstanceNameArgumentException(instanceName);

            AliasValueCF propertyValue;

            if (!propertyValues.TryGetValue(propertyName, out propertyValue))
                throw new AliasArgumentException(instanceName, propertyName);

            return propertyValue;
        }
    }
}
