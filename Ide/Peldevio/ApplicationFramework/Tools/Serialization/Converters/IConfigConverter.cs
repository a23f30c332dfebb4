using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converts the elements of a designer's configuration file.
    /// </summary>
    public interface IConfigConverter
    {
        /// <summary>
        /// Converts the elements of the configuration document in place.
        /// </summary>
        void ConvertElements(XDocument document);
    }
}
