/*
 * Supplies serializers on request from a designer serialization manager. A CodeDomSerializer
 * request gets the dictionary serializer for IDictionary types, or a plain CodeDomSerializer for
 * types marked with ComponentSerializationWithoutSiteAttribute. A TypeCodeDomSerializer request
 * keeps any serializer already chosen, otherwise it gets a new CustomTypeCodeDomSerializer.
 * Returning null leaves the choice to other providers.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.CodeGeneration;

namespace Core.Component.Engine.Design
{
    public class CodeFormattingCodeDomSerializationProvider : IDesignerSerializationProvider
    {
        protected virtual object GetSerializer(IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
        {
            if (serializerType == typeof(CodeDomSerializer))
            {
                return GetCodeDomSerializer(currentSerializer, objectType);
            }

            if (serializerType == typeof(TypeCodeDomSerializer))
            {
                return GetTypeCodeDomSerializer(currentSerializer);
            }

            return null;
        }

        private static object GetCodeDomSerializer(object currentSerializer, Type objectType)
        {
            // Never replaces a CodeDomSerializer that has already been chosen.
            if (currentSerializer != null)
            {
                return null;
            }

            // Dictionaries are tested first, so a dictionary type that also carries the attribute
            // still gets the dictionary serializer.
            if (typeof (IDictionary).IsAssignableFrom(objectType))
            {
                return DictionaryCodeDomSerializer.Default;
            }

            if (HasComponentSerializationWithoutSiteAttribute(objectType))
            {
                return new CodeDomSerializer();
            }

            return null;
        }

        private static object GetTypeCodeDomSerializer(object currentSerializer)
        {
            return currentSerializer ?? new CustomTypeCodeDomSerializer();
        }

        private static bool HasComponentSerializationWithoutSiteAttribute(Type type)
        {
            // The attribute is read through TypeDescriptor, so attributes added by type
            // description providers count as well as declared ones.
            var componentSerializationWithoutSiteAttribute = TypeDescriptor.GetAttributes(type)[typeof(ComponentSerializationWithoutSiteAttribute)] as ComponentSerializationWithoutSiteAttribute;
            return componentSerializationWithoutSiteAttribute != null;
        }

        /// <summary>
        /// The explicit interface member forwards to the protected virtual method, so subclasses
        /// can change the selection.
        /// </summary>
        object IDesignerSerializationProvider.GetSerializer(IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
        {
            return GetSerializer(manager, currentSerializer, objectType, serializerType);
        }
    }
}
