/*
 * Supplies the wrapper object that loads and saves XML documents.
 */
namespace Peldevio.ApplicationFramework.Common.Serialization
{
    public interface IRunTimeXmlSerializerFactory
    {
        IRunTimeXmlSerializationWrapper GetSerializer();
    }
}
