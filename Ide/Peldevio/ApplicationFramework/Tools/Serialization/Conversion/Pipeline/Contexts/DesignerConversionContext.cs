/*
 * Marks a conversion context as designer-specific. It adds no state and only passes the XML
 * document to the base context.
 */
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts
{
    internal sealed class DesignerConversionContext : ConversionContext
    {
        #region Constructors

        public DesignerConversionContext(XDocument xmlDocument) : base(xmlDocument)
        {
        }

        #endregion
    }
}
