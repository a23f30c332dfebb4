/*
 * A design-time serialization provider that supplies a fresh LongStringCodeDomSerializer only when
 * CodeDOM serialization of a string is requested.
 */
namespace Core.Component.Engine.Design
{
    public sealed class LongStringCodeDomSerializerProvider : System.ComponentModel.Design.Serialization.IDesignerSerializationProvider
    {
        public object GetSerializer(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object currentSerializer, System.Type objectType, System.Type serializerType)
        {
            if (objectType == typeof(string))
            {
                if (serializerType == typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))
                {
                    return new LongStringCodeDomSerializer();
                }
            }
            // Returning null leaves the choice to other registered providers or the manager's
            // default serializer.
            return null;
        }
    }
}
