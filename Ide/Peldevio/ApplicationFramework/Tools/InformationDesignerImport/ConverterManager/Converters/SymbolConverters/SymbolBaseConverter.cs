/*
 * Shared base for symbol converters. It holds the size in m_Size, where any nonzero component
 * means Stretch. Its fill color override is empty.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.SymbolConverters
{
    public class SymbolBaseConverter : GraphicsControlConverter
    {
        protected Point m_Size;

        protected bool Stretch
        {
            get
            {
                return !(m_Size.X == 0 && m_Size.Y == 0);
            }
        }
        protected override void SetFillColor()
        {
        }
    }
}
