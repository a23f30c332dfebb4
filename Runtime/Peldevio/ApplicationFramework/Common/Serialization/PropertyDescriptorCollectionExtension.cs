/*
 * Reorders a property descriptor collection so that descriptors whose runtime type is named
 * ReflectPropertyDescriptor come before all others.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public static class PropertyDescriptorCollectionExtension
    {
        public const string ReflectPropertyDescriptorTypeName = "ReflectPropertyDescriptor";

        public static PropertyDescriptorCollection PrioritizeReflectedProperties(this PropertyDescriptorCollection
            propertyDescriptorCollection)
        {
            var destinationCollection = new PropertyDescriptorCollection(null);

            // Collections of zero or one items are returned as they are. Larger ones are rebuilt
            // into a new collection.
            if (propertyDescriptorCollection.Count <= 1) return propertyDescriptorCollection;

            foreach (PropertyDescriptor propertyDescriptor in propertyDescriptorCollection)
            {
                // Reflected descriptors are inserted at the front in reverse order. For example,
                // A, R1, B, R2 becomes R2, R1, A, B.
                int insertPosition = propertyDescriptor.GetType().Name == ReflectPropertyDescriptorTypeName ? 0 : 1;
                if (insertPosition == 0)
                    destinationCollection.Insert(0, propertyDescriptor);
                else
                    destinationCollection.Add(propertyDescriptor);
            }

            return destinationCollection;
        }
    }
}
