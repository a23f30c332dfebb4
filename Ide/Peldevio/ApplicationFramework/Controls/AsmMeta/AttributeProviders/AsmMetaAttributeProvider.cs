using System;
using System.Collections.Generic;
using System.Reflection;
using Core.Controls.Api.AsmMeta;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeConverters;

namespace Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders
{
    /// <summary>
    /// Gives a type the attributes its counterpart in the library's metadata assembly declares.
    /// </summary>
    public class AsmMetaAttributeProvider : IAttributeProvider
    {
        public IEnumerable<Attribute> GetAttributes(Type type)
        {
            Type metaType = AsmMetaTypes.Find(type);
            if (metaType == null)
            {
                return new Attribute[0];
            }
            try
            {
                return CustomAttributeDataConverter.Convert(ReflectionOnlyHelper.GetCustomAttributes(metaType) ?? new CustomAttributeData[0]);
            }
            catch (Exception)
            {
                // Attribute data whose types cannot be resolved reflection-only gives no attributes.
                return new Attribute[0];
            }
        }
    }
}
