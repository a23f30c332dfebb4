/*
 * Contract for converting the designer document at a path with one converter, reporting the
 * outcome as a bool.
 */
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces
{
    internal interface IDesignerConversionService
    {
        bool ConvertDocument(string designerDocumentPath, IConverter converter);
    }
}
