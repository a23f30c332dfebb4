/*
 * Type info for a designer that adds only its metadata.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IDesignerInfo : ITypeInfo
    {
        IDesignerMetadata Metadata { get; }
    }
}
