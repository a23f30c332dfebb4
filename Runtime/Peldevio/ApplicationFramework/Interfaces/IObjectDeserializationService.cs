namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Hands out a deserializer for the runtime's serialized objects.
    /// </summary>
    public interface IObjectDeserializationService
    {
        IObjectDeserializer GetObjectDeserializer();
    }

    /// <summary>
    /// Creates object deserializers.
    /// </summary>
    public interface IObjectDeserializerFactory
    {
        IObjectDeserializer CreateObjectDeserializer();
    }
}
