namespace Peldevio.ApplicationFramework.Tools.Debugger
{
    /// <summary>
    /// The file path placeholder of the debugger arguments, plain and in quotes.
    /// </summary>
    internal static class IdeStrings
    {
        public const string ExpressionFilePathWithoutQuotes = DebuggerConstants.Filenameargument;

        public const string ExpressionFilePath = "\"" + ExpressionFilePathWithoutQuotes + "\"";
    }
}
