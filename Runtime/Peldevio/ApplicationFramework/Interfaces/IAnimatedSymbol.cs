namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Adds only an IsAnimated flag to a symbol.
    /// </summary>
    public interface IAnimatedSymbol : ISymbol
    {
        /// <summary>
        /// Gets the value indicating if this symbol is animated.
        /// </summary>
        bool IsAnimated { get; }
    }
}
