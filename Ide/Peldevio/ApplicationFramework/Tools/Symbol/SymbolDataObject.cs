namespace Peldevio.ApplicationFramework.Tools.Symbol
{
    /// <summary>
    /// The drag data of a symbol dropped on a screen; its type is the data format the screen tool checks.
    /// </summary>
    public class SymbolDataObject
    {
    }
}
