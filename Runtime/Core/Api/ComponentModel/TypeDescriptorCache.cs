/*
 * Memoizes TypeDescriptor lookups per type. Each method checks its static dictionary first; only
 * on a miss does it ask TypeDescriptor, store the result and return it, so later calls for the
 * same type return the same object.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Core.Api.ComponentModel
{
    public static class TypeDescriptorCache
    {
        private static readonly Dictionary<System.Type, PropertyDescriptorCollection> m_PropertyDescriptorCollectionCache = new Dictionary<System.Type, PropertyDescriptorCollection>();
        private static readonly Dictionary<System.Type, PropertyDescriptor> m_DefaultPropertyCache = new Dictionary<System.Type, PropertyDescriptor>();

        public static PropertyDescriptorCollection GetProperties(System.Type type)
        {
            PropertyDescriptorCollection c = null;

            if (m_PropertyDescriptorCollectionCache.TryGetValue(type, out c))
            {
                return c;
            }

            c = TypeDescriptor.GetProperties(type);
            m_PropertyDescriptorCollectionCache.Add(type, c);

            return c;
        }

        public static PropertyDescriptor GetDefaultProperty(System.Type type)
        {
            PropertyDescriptor c = null;

            if (m_DefaultPropertyCache.TryGetValue(type, out c))
            {
                return c;
            }

            // A null default property is stored too, so TryGetValue hits on later calls and
            // returns null without asking TypeDescriptor again.
            c = TypeDescriptor.GetDefaultProperty(type);
            m_DefaultPropertyCache.Add(type, c);

            return c;
        }
    }
}
