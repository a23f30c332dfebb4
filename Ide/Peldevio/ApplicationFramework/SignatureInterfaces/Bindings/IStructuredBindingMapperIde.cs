namespace Peldevio.ApplicationFramework.SignatureInterfaces.Bindings
{
    /// <summary>
    /// An object whose structured binding maps onto the property marked with StructuredDefaultPropertyAttribute.
    /// </summary>
    public interface IStructuredBindingMapperIde
    {
    }
}
