/*
 * Supplies ObjectSerializerCF as the deserializer. The interface method forwards to a protected
 * virtual method, so subclasses can supply another one.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public class ObjectDeserializerFactoryCF : IObjectDeserializerFactory
    {
        protected virtual IObjectDeserializer CreateObjectDeserializer()
        {
            return new ObjectSerializerCF();
        }

        IObjectDeserializer IObjectDeserializerFactory.CreateObjectDeserializer()
        {
            return CreateObjectDeserializer();
        }
    }
}
