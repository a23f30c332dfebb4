using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces
{
    /// <summary>
    /// A converter that works on the markup of a designer document.
    /// </summary>
    internal interface IXamlConverter : IConverter<XamlConversionContext>
    {
    }
}
