/*
 * Wraps a CodeDom CompilerResults in EventArgs so that a build event can pass the compiler's
 * output to its handlers.
 */
using System;
using System.CodeDom.Compiler;


namespace Peldevio.ApplicationFramework.Tools.Build
{
    internal class CompilerResultEventArgs : EventArgs
    {
        private CompilerResults _results;
        public CompilerResults Result
        {
            get { return _results; }
            set { _results = value; }
        }

        public CompilerResultEventArgs(CompilerResults e)
        {
            // The value is stored through the setter without a null check.
            Result = e;
        }
    }
}
