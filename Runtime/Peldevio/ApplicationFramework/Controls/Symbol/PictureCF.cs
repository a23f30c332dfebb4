using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    /// <summary>
    /// The control that is suppoed to be used today (instead of SymbolBase). Supports multiple frames
    /// </summary>
    public class PictureCF : SymbolBaseCF
    {
        public PictureCF()
        {
        }

        public PictureCF(ISymbolServiceCF symbolService, ILazy<IDrawingServiceCF> drawingServiceCF)
            : base(symbolService, drawingServiceCF)
        {
        }
    }
}
