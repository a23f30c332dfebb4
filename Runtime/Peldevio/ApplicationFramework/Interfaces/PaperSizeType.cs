/*
 * Paper sizes with explicit, non-consecutive codes, so casting an int such as 2 yields no name.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum PaperSizeType { LETTER = 1, LEGAL = 5, A4 = 9, B4 = 12, B5 = 13 }
}
