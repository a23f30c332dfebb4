/*
 * Read-only description of a symbol: its file name and symbol name, its integer height and width,
 * its transparency and its list of frames, each with its own delay.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISymbolInfoCF
    {
        string FileName
        {
            get;
        }

        string SymbolName
        {
            get;
        }

        int Height
        {
            get;
        }

        int Width
        {
            get;
        }

        bool Transparent
        {
            get;
        }

        IList<ISymbolFrameInfo> Frames
        {
            get;
        }
    }
}
