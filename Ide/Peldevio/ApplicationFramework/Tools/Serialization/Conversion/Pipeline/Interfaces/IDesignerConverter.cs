using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces
{
    /// <summary>
    /// A converter that works on a designer (screen) document.
    /// </summary>
    internal interface IDesignerConverter : IConverter<DesignerConversionContext>
    {
    }
}
