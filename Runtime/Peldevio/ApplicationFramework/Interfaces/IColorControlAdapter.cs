/*
 * Fill and outline brushes plus outline thickness for a symbol adapter that takes colors.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IColorControlAdapter
    {        
        IBrushCF Fill { get; set; }

        IBrushCF Outline { get; set; }

        double OutlineThickness { get; set; }
    }
}
