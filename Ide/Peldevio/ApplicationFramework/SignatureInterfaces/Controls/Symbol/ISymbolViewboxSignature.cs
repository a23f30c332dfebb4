namespace Peldevio.ApplicationFramework.SignatureInterfaces.Controls.Symbol
{
    /// <summary>
    /// Marks the symbol viewbox of a screen.
    /// </summary>
    public interface ISymbolViewboxSignature
    {
    }
}
