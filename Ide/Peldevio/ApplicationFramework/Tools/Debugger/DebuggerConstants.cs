namespace Peldevio.ApplicationFramework.Tools.Debugger
{
    /// <summary>
    /// Fixed values of the debugger options: the file name placeholder of the arguments and the
    /// defaults of the "Default" debugger type.
    /// </summary>
    internal static class DebuggerConstants
    {
        /// <summary>
        /// The argument where the file name is inserted (the options describe it as '%1').
        /// </summary>
        public const string Filenameargument = "%1";

        /// <summary>
        /// Wraps arguments that lack the file name placeholder: the arguments, then the placeholder.
        /// </summary>
        public const string ParameterLeftString = "{0} " + Filenameargument;

        public const string NotepadExeFileName = "notepad.exe";

        /// <summary>
        /// The file format whose associated program is the default debugger.
        /// </summary>
        public const string DefaultTextFormat = ".txt";
    }
}
