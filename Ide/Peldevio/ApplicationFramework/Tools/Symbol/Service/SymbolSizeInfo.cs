using Peldevio.ApplicationFramework.Interfaces;
using System.Drawing;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    /// <summary>
    /// Immutable description of one symbol; all values are fixed at construction.
    /// </summary>
    public class SymbolSizeInfo : ISymbolSizeInfo
    {
        private readonly string name;
        private readonly Size size;
        private readonly bool isAnimated;
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="name">Name of the symbol</param>
        /// <param name="size">Size of the symbol</param>
        public SymbolSizeInfo(string name, Size size)
            : this(name, size, false)
        {
        }

        /// <summary>
        /// Constructor with animated information
        /// </summary>
        /// <param name="name">Name of the symbol</param>
        /// <param name="size">Size of the symbol</param>
        /// <param name="isAnimated">Whether the symbol is animated</param>
        public SymbolSizeInfo(string name, Size size, bool isAnimated)
        {
            this.name = name;
            this.size = size;
            this.isAnimated = isAnimated;
        }

        /// <summary>
        /// Gets the name of the symbol
        /// </summary>
        protected virtual string Name => this.name;

        /// <summary>
        /// Gets the size of the symbol
        /// </summary>
        protected virtual Size Size => this.size;

        /// <summary>
        /// Gets a value indicating whether the symbol is animated or not
        /// </summary>
        protected virtual bool IsAnimated => this.isAnimated;

        string ISymbolSizeInfo.Name => this.Name;

        Size ISymbolSizeInfo.Size => this.Size;

        bool ISymbolSizeInfo.IsAnimated => this.IsAnimated;
    }
}
