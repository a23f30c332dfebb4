/*
 * Wraps a parent type descriptor and passes every query to it except GetConverter. For BEDATATYPE,
 * GetConverter returns a BEDATATYPETypeConverter built on that parent.
 */
using System;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class BEDATATYPETypeDescriptor : CustomTypeDescriptor
    {
        private BEDATATYPETypeDescriptionProvider mProvider = null;
        private readonly ICustomTypeDescriptor parentTypeDescriptor;
        private readonly System.Type objectType;

        public BEDATATYPETypeDescriptor(BEDATATYPETypeDescriptionProvider provider,
            ICustomTypeDescriptor parentTypeDescriptor, System.Type objectType)
            : base(parentTypeDescriptor)
        {
            this.mProvider = provider;
            this.parentTypeDescriptor = parentTypeDescriptor;
            this.objectType = objectType;
        }

        public override TypeConverter GetConverter()
        {
            // Return a customized type converter
            if (objectType == typeof(BEDATATYPE))
            {
                // A new converter is made on each call. It receives the parent descriptor rather
                // than this one, so its standard-values calls reach the parent's converter and do
                // not loop back here.
                return new BEDATATYPETypeConverter(parentTypeDescriptor);
            }
            return parentTypeDescriptor.GetConverter();
        }
    }
}
