/*
 * Supplies object deserializers by returning a newly created ObjectSerializer on every call, so no
 * two callers receive the same instance.
 */
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization;

class ObjectDeserializerFactory : IObjectDeserializerFactory
{
    public IObjectDeserializer CreateObjectDeserializer()
    {
        return new ObjectSerializer();
    }
}
