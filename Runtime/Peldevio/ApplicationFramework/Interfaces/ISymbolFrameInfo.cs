/*
 * One symbol frame, described only by its delay as a TimeSpan.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISymbolFrameInfo
    {
        TimeSpan Delay
        {
            get;
        }
    }
}
