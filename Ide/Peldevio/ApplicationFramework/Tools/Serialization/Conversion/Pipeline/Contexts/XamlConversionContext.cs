/*
 * Marks a conversion context as XAML-specific. It adds no state and only passes the XML document
 * to the base context.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts
{
    internal sealed class XamlConversionContext : ConversionContext
    {
        #region Constructors

        public XamlConversionContext(XDocument xmlDocument) : base(xmlDocument)
        {
        }

        #endregion
    }
}
