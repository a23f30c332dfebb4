/*
 * Holds a symbol name together with its symbol info, a maximum size and an animated flag. Each
 * property reads and writes its own backing field with no checks, so any value, null included, is
 * stored as given. The debugger display shows the name, the animated flag and the size.
 */
using System.Diagnostics;
using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    /// <summary>
    /// Holds the symbol with the largest size.
    /// </summary>
    [DebuggerDisplay("{SymbolName}, {IsAnimated}, {MaxSize}")]
    internal class LargestSymbol
    {
        private string symbolName;
        private ISymbolInfo symbol;
        private Size maxSize;
        private bool isAnimated;

        public string SymbolName
        {
            get
            {
                return symbolName;
            }
            set
            {
                symbolName = value;
            }
        }


        public ISymbolInfo Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                symbol = value;
            }
        }


        /// <summary>
        /// Size is a struct, so the getter returns a copy: changing Width or Height on the returned
        /// value leaves the stored size unchanged until the whole value is assigned back.
        /// </summary>
        public Size MaxSize
        {
            get
            {
                return maxSize;
            }
            set
            {
                maxSize = value;
            }
        }


        public bool IsAnimated
        {
            get
            {
                return isAnimated;
            }
            set
            {
                isAnimated = value;
            }
        }
    }

}
