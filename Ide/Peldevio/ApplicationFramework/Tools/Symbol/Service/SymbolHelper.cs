using System.IO;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    /// <summary>
    /// A symbol is named by its file name without the extension (as the symbol info factories
    /// name it).
    /// </summary>
    internal static class SymbolHelper
    {
        public static string GetSymbolName(string symbolFileName)
        {
            return Path.GetFileNameWithoutExtension(symbolFileName);
        }
    }
}
