/*
 * Typed pipeline converter acting on a conversion context; the in modifier lets a converter for a
 * base context serve derived contexts.
 */
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces
{
    internal interface IConverter<in T>: IConverter where T: ConversionContext
    {
        void Convert(T context);
    }
}
