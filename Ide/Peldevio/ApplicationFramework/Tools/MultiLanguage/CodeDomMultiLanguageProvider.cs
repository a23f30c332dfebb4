/*
 * Wraps the member serializer that designer serialization picks for property members in a
 * MultiLanguagePropertyMemberCodeDomSerializer while the IDE multi-language service is active. The
 * explicit interface method answers only requests for MemberCodeDomSerializer and hands them to
 * the private overload. That overload chooses a localization model from the property descriptor on
 * the serialization manager's context stack, then reuses or creates a wrapper around the
 * serializer it was offered. Wrappers are cached in two tables for the provider's lifetime, so
 * repeated requests for the same inner serializer and model return the same instance.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Core.Component.Api.ComponentModel;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    internal sealed class CodeDomMultiLanguageProvider : IDesignerSerializationProvider
    {
        /// <summary>
        /// Model applied to localizable properties unless the property's attributes override it; it
        /// is fixed at construction.
        /// </summary>
        private readonly CodeDomLocalizationModel defaultSerializationMode;
        /// <summary>
        /// Wrappers for the None model, keyed by the inner serializer alone.
        /// </summary>
        private readonly Hashtable defaultSerializers;
        private readonly Hashtable staticSerializers;

        public CodeDomMultiLanguageProvider(CodeDomLocalizationModel localizationModel)
        {
            defaultSerializationMode = localizationModel;
            defaultSerializers = new Hashtable();
            staticSerializers = new Hashtable();
        }

        private object GetSerializer(object serializer, CodeDomLocalizationModel model)
        {
            // Any model other than None shares the second table, keyed by inner serializer and
            // model, so one inner serializer gets one wrapper per non-None model.
            return model == CodeDomLocalizationModel.None ? defaultSerializers[serializer] : staticSerializers[System.Tuple.Create(serializer, model)];
        }

        private object GetSerializer(IDesignerSerializationManager manager, object currentSerializer, System.Type objectType)
        {
            var codeDomLocalizationModel = defaultSerializationMode;
            // Only property members get a wrapper; returning null means this provider supplies
            // nothing for the request.
            if (!typeof(PropertyDescriptor).IsAssignableFrom(objectType))
            {
                return null;
            }

            if (currentSerializer == null)
            {
                return null;
            }

            // An existing wrapper offered back as currentSerializer is not wrapped a second time.
            if (currentSerializer is MultiLanguagePropertyMemberCodeDomSerializer)
            {
                return null;
            }

            var multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceIde>();
            // Without the service, or while it is inactive, no wrapping takes place.
            if (multiLanguageService == null || !multiLanguageService.IsActive)
            {
                return null;
            }

            // The property being serialized is read from the manager's context. If it is missing
            // or not IsLocalizable, the model drops to None. Example: with a default of
            // PropertyAssignment, a non-localizable property without the Peldevio attribute gets a
            // None wrapper.
            var context = manager.Context[typeof(PropertyDescriptor)] as PropertyDescriptor;
            if (context == null || !context.IsLocalizable)
            {
                codeDomLocalizationModel = CodeDomLocalizationModel.None;
            }

            // PeldevioLocalizableAttribute.Yes forces PropertyAssignment and overrides the check
            // above, even for properties not marked localizable.
            if (context != null && context.Attributes.Contains(PeldevioLocalizableAttribute.Yes))
            {
                codeDomLocalizationModel = CodeDomLocalizationModel.PropertyAssignment;
            }

            var serializer = GetSerializer(currentSerializer, codeDomLocalizationModel);
            if (serializer == null)
            {
                // The new wrapper is stored under the same key that GetSerializer(object, model)
                // reads, so the next request for this serializer and model finds it.
                serializer = new MultiLanguagePropertyMemberCodeDomSerializer((MemberCodeDomSerializer)currentSerializer, codeDomLocalizationModel);
                if (codeDomLocalizationModel == CodeDomLocalizationModel.None)
                {
                    defaultSerializers[currentSerializer] = serializer;
                    return serializer;
                }
                staticSerializers[System.Tuple.Create(currentSerializer, codeDomLocalizationModel)] = serializer;
            }

            return serializer;
        }

        object IDesignerSerializationProvider.GetSerializer(
            IDesignerSerializationManager manager, object currentSerializer, System.Type objectType, System.Type serializerType)
        {
            // Every other serializer type is declined with null.
            if (serializerType == typeof(MemberCodeDomSerializer))
            {
                return GetSerializer(manager, currentSerializer, objectType);
            }
            return null;
        }
    }
}
