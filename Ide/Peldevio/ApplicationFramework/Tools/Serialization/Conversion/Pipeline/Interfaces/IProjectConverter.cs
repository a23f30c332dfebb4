using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces
{
    /// <summary>
    /// A converter that works on the project document.
    /// </summary>
    internal interface IProjectConverter : IConverter<ProjectConversionContext>
    {
    }
}
