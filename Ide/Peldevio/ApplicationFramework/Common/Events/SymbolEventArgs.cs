namespace Peldevio.ApplicationFramework.Common.Events
{
    using System;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// A class representing SymbolEvent arguments.
    /// </summary>
    public class SymbolEventArgs : EventArgs
    {
        #region Fields

        private readonly string symbolName;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolEventArgs" /> class.
        /// </summary>
        /// <param name="symbolName">Name of the symbol.</param>
        public SymbolEventArgs(string symbolName)
        {
            // Stored as given, with no null or empty check.
            this.symbolName = symbolName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the symbol.
        /// </summary>
        public string SymbolName
        {
            get { return this.symbolName; }
        }

        #endregion
    }
}
