namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    ///  Factory class for project generation service
    /// </summary>
    public interface IObjectSerializationService
    {
        /// <summary>
        /// Gets instance of <c>IObjectSerialization</c> class
        /// </summary>
        /// <returns> instance of <c>IObjectSerialization</c> class</returns>
        IObjectSerializer GetObjectSerializer();

        /// <summary>
        /// Spelling kept as in the name; implementers must match it exactly.
        /// </summary>
        IObjectSerializerFactory GetObjectSerilizationFactory();
    }

    /// <summary>
    /// Creates serializers on demand, each call giving a serializer.
    /// </summary>
    public interface IObjectSerializerFactory
    {
        IObjectSerializer CreateObjectSerializer();
    }
}
