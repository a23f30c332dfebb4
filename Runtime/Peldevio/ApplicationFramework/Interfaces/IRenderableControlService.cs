/*
 * Loads symbols, hands them out by name as native bitmaps and takes them back to be closed.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IRenderableControlService
    {
        void Load();
        INativeBitmap GetSymbol(string symbolName);
        void CloseSymbol(INativeBitmap symbol);
    }
}
