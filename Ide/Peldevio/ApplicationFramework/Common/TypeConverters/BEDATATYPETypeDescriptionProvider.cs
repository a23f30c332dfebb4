/*
 * Supplies a BEDATATYPETypeDescriptor whenever BEDATATYPE is described, wrapping the descriptor
 * from the provider that was registered for the type when this one was built. Every other type is
 * passed to that same provider through the base class.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class BEDATATYPETypeDescriptionProvider : TypeDescriptionProvider
    {
        private readonly TypeDescriptionProvider ParentProvider;

        public BEDATATYPETypeDescriptionProvider(System.Type type)
            : base(TypeDescriptor.GetProvider(type))
        {
            // It is kept in a field because TypeDescriptionProvider does not expose the parent
            // provider it wraps.
            ParentProvider = TypeDescriptor.GetProvider(type);
        }

        public override ICustomTypeDescriptor GetTypeDescriptor(
           System.Type objectType, object instance)
        {
            if (objectType == typeof(BEDATATYPE))
            {
                // return a custom type descriptor for BEDATATYPE.
                return new BEDATATYPETypeDescriptor(this,
                   ParentProvider.GetTypeDescriptor(objectType, instance),
                   objectType);
            }

            return base.GetTypeDescriptor(objectType, instance);
        }
    }
}
