// Stand-in for the ADPMACRO macro driver (the COM server that runs the macros of a project by name): it runs no macros, it keeps the names it is asked to run, in order.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ADPMacro
{
    /// <summary>
    /// The macro driver class, registered under the CLSID that the runtime creates it by.
    /// </summary>
    [ComVisible(true)]
    [Guid("0E91E572-AD7E-4cea-84BA-053FDAD31211")]
    public class MacroDriver
    {
        private static readonly List<string> runMacros = new List<string>();

        /// <summary>
        /// The names of the macros run so far by every driver instance, oldest first.
        /// </summary>
        public static string[] RunMacros
        {
            get
            {
                lock (runMacros)
                {
                    return runMacros.ToArray();
                }
            }
        }

        /// <summary>
        /// Runs the macro of the given name: here, writes its name down.
        /// </summary>
        public void RunMacro(string lpszDisplayName)
        {
            lock (runMacros)
            {
                runMacros.Add(lpszDisplayName);
            }
        }
    }
}
