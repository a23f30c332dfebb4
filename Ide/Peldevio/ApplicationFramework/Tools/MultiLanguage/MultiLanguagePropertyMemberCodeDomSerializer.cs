/*
 * Wraps another member serializer and delegates to it. During serialization it exposes a
 * localization model on the serialization context. It also stops localizable string and
 * string-list properties from being serialized even when the wrapped serializer would write them.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguagePropertyMemberCodeDomSerializer : MemberCodeDomSerializer
    {
        private readonly CodeDomLocalizationModel localizationModel;
        private readonly MemberCodeDomSerializer serializer;

        public MultiLanguagePropertyMemberCodeDomSerializer(MemberCodeDomSerializer serializer, CodeDomLocalizationModel model)
        {
            this.serializer = serializer;
            this.localizationModel = model;
        }

        public override void Serialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor, CodeStatementCollection statements)
        {
            // The model is pushed before delegating so the wrapped serializer can read it from the
            // context stack. The finally block pops it, which keeps the stack balanced if
            // serialization throws.
            manager.Context.Push(localizationModel);
            try
            {
                this.serializer.Serialize(manager, value, descriptor, statements);
            }
            finally
            {
                manager.Context.Pop();
            }
        }

        public override bool ShouldSerialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor)
        {
            bool originalResult = this.serializer.ShouldSerialize(manager, value, descriptor);
            // Members that are not properties keep the wrapped serializer's decision unchanged.
            PropertyDescriptor propertyDescriptor = descriptor as PropertyDescriptor;
            if (propertyDescriptor == null)
            {
                return originalResult;
            }

            // For example, a localizable string property that the inner serializer would write
            // returns false. So does a localizable string[] property, because arrays implement
            // IList<string>. A localizable int property keeps the inner result.
            if (originalResult
                && propertyDescriptor.IsLocalizable
                && (propertyDescriptor.PropertyType == typeof(string) || typeof(IList<string>).IsAssignableFrom(propertyDescriptor.PropertyType)))
            {
                return false;
            }

            return originalResult;
        }
    }
}
