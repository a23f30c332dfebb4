namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the contract for a symbol that is compatible with normal
    /// control symbol rendering capabilities.
    /// </summary>
    public interface ISymbolBase
    {
        /// <summary>
        /// A read-only symbol size, unlike ISymbol.
        /// </summary>
        string SymbolName { get; set; }
        double SymbolHeight { get; }
        double SymbolWidth { get; }
        ImageAlignment ImageAlignment { get; set; }
        bool SymbolTransparent { get; set; }
    }
}
