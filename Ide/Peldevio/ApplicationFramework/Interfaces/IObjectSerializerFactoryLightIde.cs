namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The light serializer factory (no component creator, no encryption) the file settings save through;
    /// ObjectSerializerFactoryIde implements it.
    /// </summary>
    public interface IObjectSerializerFactoryLightIde
    {
        IObjectSerializer GetSerializer();
    }
}
