/*
 * Creates tags for one named controller from an array of tag import references.
 */
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public interface ITagImportService
    {
        void CreateTags(ITagImportReference[] tagNodes, string controllerName, bool typesArePresent);
    }
}
