/*
 * Symbol cross-reference item that adds an integer width and height and an animation flag.
 */
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISymbolCrossReferenceItem : ICrossReferenceItem
    {
        int Width { get; }
        int Height { get; }
        bool IsAnimated { get; }
    }
}
