namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ObjectSerializerFactoryIde implements; the members its callers use.
    /// </summary>
    public interface IObjectSerializerFactoryIde
    {
        IObjectSerializer GetSerializer(ISerializedObjectComponentCreator serializedObjectComponentCreator, bool allowEncryption);
        IXDocumentLoader GetXDocumentLoader();
        IObjectSerializer GetSerializer();
    }
}
